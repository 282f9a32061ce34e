using System;
using UnityEngine;

namespace trn {
	/// <summary>
	/// ガチャ天井カウントテーブル
	/// </summary>
	[Serializable]
	public class trn_SummonSeries : TrnBase {

		/// <summary>
		/// スタックID
		/// </summary>
		[SerializeField]
		private string id;
		/// <summary>
		/// ガチャシリーズマスタID
		/// </summary>
		public int mst_summon_series_id;
		/// <summary>
		/// 回数
		/// </summary>
		public int count;
		#region Function
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_SummonSeries() {}

		/// <summary>
		/// ID
		/// </summary>
		public long ID { get { return long.Parse(id); } }

		/// <summary>
		/// insert sql
		/// </summary>
		public override bool InsertDatabase() {
			// count is the per-series counter this table tracks. ID throws if id is null or not an
			// integer.
			string sql = string.Format(@"insert into trn_summon_series(
id, mst_summon_series_id, count)
values(
{0}, {1}, {2});", ID, mst_summon_series_id, count);

			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// update sql
		/// </summary>
		public override bool UpdateDatabase() {
			// The where clause uses {0}, so the id is never rewritten.
			string sql = string.Format(@"update trn_summon_series set
mst_summon_series_id = {1}, count = {2}
where id = {0};", ID, mst_summon_series_id, count);
			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// replace sql
		/// </summary>
		public override bool UpsertDatabase() {
			// SQLite replace deletes any row with the same id first, so this adds or overwrites.
			string sql = string.Format(@"replace into trn_summon_series(
id, mst_summon_series_id, count)
values(
{0}, {1}, {2});", ID, mst_summon_series_id, count);

			return SqliteManager.ExecuteNonQuery(sql);
		}
		/// <summary>
		/// delete
		/// </summary>
		public override bool DeleteDatabase() {
			// The stored id string is used directly here.
			string sql = string.Format(@"delete from trn_summon_series where id = {0};", id);
			return SqliteManager.ExecuteNonQuery(sql);
		}
		#endregion
	}
}
