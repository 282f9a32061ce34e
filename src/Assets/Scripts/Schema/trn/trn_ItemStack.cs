using System;
using UnityEngine;

namespace trn {
	/// <summary>
	/// アイテムスタックテーブル
	/// </summary>
	[Serializable]
	public class trn_ItemStack : TrnBase {

		/// <summary>
		/// スタックID
		/// </summary>
		[SerializeField]
		private string id;
		/// <summary>
		/// 所持アイテムマスタID
		/// </summary>
		public int mst_item_id;
		/// <summary>
		/// 所持数
		/// </summary>
		public int count;
		/// <summary>
		/// ロック (0 / 1)
		/// </summary>
		public int isLock;
		#region Function
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_ItemStack() {}

		/// <summary>
		/// ID
		/// </summary>
		public long ID { get { return long.Parse(id); } }

		/// <summary>
		/// insert sql
		/// </summary>
		public override bool InsertDatabase() {
			// ID parses id as long, so a non-numeric or null id throws before the SQL is built.
			string sql = string.Format(@"insert into trn_item_stack(
id, mst_item_id, count, isLock)
values(
{0}, {1}, {2}, {3});", ID, mst_item_id, count, isLock);

			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// update sql
		/// </summary>
		public override bool UpdateDatabase() {
			// {0} is used only in the where clause, keeping the same numbering as the insert.
			string sql = string.Format(@"update trn_item_stack set
mst_item_id = {1}, count = {2}, isLock = {3}
where id = {0};", ID, mst_item_id, count, isLock);
			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// replace sql
		/// </summary>
		public override bool UpsertDatabase() {
			// replace into overwrites the whole row that has the same id.
			string sql = string.Format(@"replace into trn_item_stack(
id, mst_item_id, count, isLock)
values(
{0}, {1}, {2}, {3});", ID, mst_item_id, count, isLock);

			return SqliteManager.ExecuteNonQuery(sql);
		}
		/// <summary>
		/// delete
		/// </summary>
		public override bool DeleteDatabase() {
			// Uses the raw id string, so no parse happens here.
			string sql = string.Format(@"delete from trn_item_stack where id = {0};", id);
			return SqliteManager.ExecuteNonQuery(sql);
		}
		#endregion
	}
}
