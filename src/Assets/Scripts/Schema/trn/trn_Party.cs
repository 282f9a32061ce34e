using System;
using UnityEngine;

namespace trn {
	/// <summary>
	/// パーティテーブル
	/// </summary>
	[Serializable]
	public class trn_Party : TrnBase {

		/// <summary>
		/// パーティID
		/// </summary>
		[SerializeField]
		private string id;
		/// <summary>
		/// パーティ名
		/// </summary>
		public string name;
		/// <summary>
		/// 状態 (common.Party.Status)
		/// </summary>
		public int status;
		#region Function
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_Party() {}

		/// <summary>
		/// ID
		/// </summary>
		public long ID { get { return long.Parse(id); } }

		/// <summary>
		/// insert sql
		/// </summary>
		public override bool InsertDatabase() {
			// name goes through mst.SqlText.Escape and sits between single quotes; id and status
			// are written as bare numbers.
			string sql = string.Format(@"insert into trn_party(
id, name, status)
values(
{0}, '{1}', {2});", ID, mst.SqlText.Escape(name), status);

			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// update sql
		/// </summary>
		public override bool UpdateDatabase() {
			// Only name and status are rewritten; id ({0}) only selects the row.
			string sql = string.Format(@"update trn_party set
name = '{1}', status = {2}
where id = {0};", ID, mst.SqlText.Escape(name), status);
			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// replace sql
		/// </summary>
		public override bool UpsertDatabase() {
			// replace drops an existing row with the same id, then inserts this one.
			string sql = string.Format(@"replace into trn_party(
id, name, status)
values(
{0}, '{1}', {2});", ID, mst.SqlText.Escape(name), status);

			return SqliteManager.ExecuteNonQuery(sql);
		}
		/// <summary>
		/// delete
		/// </summary>
		public override bool DeleteDatabase() {
			// The stored id string is formatted as is, with no parse.
			string sql = string.Format(@"delete from trn_party where id = {0};", id);
			return SqliteManager.ExecuteNonQuery(sql);
		}
		#endregion
	}
}
