/*
 * Holds one dungeon release window as a row of trn_dungeon_release and writes it to the local
 * SQLite store through SqliteManager. The id and both datetimes are kept as text and are parsed
 * only when ID, Start_datetime or End_datetime is read, so a bad value fails at that read rather
 * than when the row is loaded. The DataRow constructor or Unity serialization fills the fields,
 * and each of the four database methods builds one SQL statement from them and returns what
 * ExecuteNonQuery reports.
 */
using System;
using UnityEngine;

namespace trn {
	/// <summary>
	/// ダンジョン開放テーブル
	/// </summary>
	[Serializable]
	public class trn_DungeonRelease : TrnBase {

		/// <summary>
		/// ID
		/// </summary>
		[SerializeField]
		private string id;
		/// <summary>
		/// ダンジョンマスタID
		/// </summary>
		public int mst_dungeon_id;
		/// <summary>
		/// 開放開始日時
		/// </summary>
		[SerializeField]
		private string start_datetime;
		/// <summary>
		/// 開放終了日時
		/// </summary>
		[SerializeField]
		private string end_datetime;
		#region Function
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_DungeonRelease() {}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_DungeonRelease(DataRow dr) {
			// A key missing from the row leaves its field at the default: null for the text
			// fields, 0 for mst_dungeon_id.
			if (dr.ContainsKey("id")) { id = dr["id"].ToString(); }
			if (dr.ContainsKey("mst_dungeon_id")) { mst_dungeon_id = int.Parse(dr["mst_dungeon_id"].ToString()); }
			if (dr.ContainsKey("start_datetime")) { start_datetime = dr["start_datetime"].ToString(); }
			if (dr.ContainsKey("end_datetime")) { end_datetime = dr["end_datetime"].ToString(); }
		}

		/// <summary>
		/// ID
		/// </summary>
		public long ID { get { return long.Parse(id); } }

		/// <summary>
		/// 開放開始日時
		/// </summary>
		public DateTime Start_datetime { get { return DateTime.Parse(start_datetime); } }

		/// <summary>
		/// 開放終了日時
		/// </summary>
		public DateTime End_datetime { get { return DateTime.Parse(end_datetime); } }

		/// <summary>
		/// insert sql
		/// </summary>
		public override bool InsertDatabase() {
			// ID parses the id text, so an empty or non-numeric id throws before any SQL is built
			// or run.
			string sql = string.Format(@"insert into trn_dungeon_release(
id, mst_dungeon_id, start_datetime, end_datetime)
values(
{0}, {1}, '{2}', '{3}');", ID, mst_dungeon_id, mst.SqlText.Escape(start_datetime), mst.SqlText.Escape(end_datetime));

			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// update sql
		/// </summary>
		public override bool UpdateDatabase() {
			// Only the row whose id matches is changed; if none matches, the statement updates
			// nothing.
			string sql = string.Format(@"update trn_dungeon_release set
mst_dungeon_id = {1}, start_datetime = '{2}', end_datetime = '{3}'
where id = {0};", ID, mst_dungeon_id, mst.SqlText.Escape(start_datetime), mst.SqlText.Escape(end_datetime));
			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// replace sql
		/// </summary>
		public override bool UpsertDatabase() {
			// SQLite's replace removes any row clashing on a unique key before inserting, so one
			// call serves as create-or-overwrite.
			string sql = string.Format(@"replace into trn_dungeon_release(
id, mst_dungeon_id, start_datetime, end_datetime)
values(
{0}, {1}, '{2}', '{3}');", ID, mst_dungeon_id, mst.SqlText.Escape(start_datetime), mst.SqlText.Escape(end_datetime));

			return SqliteManager.ExecuteNonQuery(sql);
		}
		/// <summary>
		/// delete
		/// </summary>
		public override bool DeleteDatabase() {
			string sql = string.Format(@"delete from trn_dungeon_release where id = {0};", id);
			return SqliteManager.ExecuteNonQuery(sql);
		}
		#endregion
	}
}
