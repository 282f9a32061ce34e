/*
 * Holds one trn_ticket_stack row, with paid and free counts of one ticket master kept apart. The
 * id is kept as a serialized string and parsed to a long by ID whenever SQL is built. The DataRow
 * constructor fills only the columns the row carries, and each write method formats a statement
 * and returns the bool from SqliteManager.ExecuteNonQuery.
 */
using System;
using UnityEngine;

namespace trn {
	/// <summary>
	/// チケットスタックテーブル
	/// </summary>
	[Serializable]
	public class trn_TicketStack : TrnBase {

		/// <summary>
		/// スタックID
		/// </summary>
		[SerializeField]
		private string id;
		/// <summary>
		/// 所持チケットマスタID
		/// </summary>
		public int mst_ticket_id;
		/// <summary>
		/// 有償の所持数
		/// </summary>
		public int charge_count;
		/// <summary>
		/// 無償の所持数
		/// </summary>
		public int free_count;
		#region Function
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_TicketStack() {}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_TicketStack(DataRow dr) {
			// A missing column leaves its field at the default: null for id, 0 for the counts. A
			// value that is present but not numeric makes int.Parse throw.
			if (dr.ContainsKey("id")) { id = dr["id"].ToString(); }
			if (dr.ContainsKey("mst_ticket_id")) { mst_ticket_id = int.Parse(dr["mst_ticket_id"].ToString()); }
			if (dr.ContainsKey("charge_count")) { charge_count = int.Parse(dr["charge_count"].ToString()); }
			if (dr.ContainsKey("free_count")) { free_count = int.Parse(dr["free_count"].ToString()); }
		}

		/// <summary>
		/// ID
		/// </summary>
		public long ID { get { return long.Parse(id); } }

		/// <summary>
		/// insert sql
		/// </summary>
		public override bool InsertDatabase() {
			// ID is read before any SQL runs, so a null or non-numeric id throws here instead of
			// writing a row.
			string sql = string.Format(@"insert into trn_ticket_stack(
id, mst_ticket_id, charge_count, free_count)
values(
{0}, {1}, {2}, {3});", ID, mst_ticket_id, charge_count, free_count);

			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// update sql
		/// </summary>
		public override bool UpdateDatabase() {
			string sql = string.Format(@"update trn_ticket_stack set
mst_ticket_id = {1}, charge_count = {2}, free_count = {3}
where id = {0};", ID, mst_ticket_id, charge_count, free_count);
			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// replace sql
		/// </summary>
		public override bool UpsertDatabase() {
			// SQLite's replace into deletes any row that breaks a uniqueness constraint and then
			// inserts this one, so it acts as insert-or-overwrite.
			string sql = string.Format(@"replace into trn_ticket_stack(
id, mst_ticket_id, charge_count, free_count)
values(
{0}, {1}, {2}, {3});", ID, mst_ticket_id, charge_count, free_count);

			return SqliteManager.ExecuteNonQuery(sql);
		}
		/// <summary>
		/// delete
		/// </summary>
		public override bool DeleteDatabase() {
			string sql = string.Format(@"delete from trn_ticket_stack where id = {0};", id);
			return SqliteManager.ExecuteNonQuery(sql);
		}
		#endregion
	}
}
