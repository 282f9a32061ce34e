using System;
using UnityEngine;

namespace trn {
	/// <summary>
	/// 鍛錬石スタックテーブル
	/// </summary>
	[Serializable]
	public class trn_TrainingStoneStack : TrnBase {

		/// <summary>
		/// スタックID
		/// </summary>
		[SerializeField]
		private string id;
		/// <summary>
		/// 所持鍛錬石マスタID
		/// </summary>
		public int mst_training_stone_id;
		/// <summary>
		/// 所持数
		/// </summary>
		public int count;
		#region Function
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_TrainingStoneStack() {}

		/// <summary>
		/// ID
		/// </summary>
		public long ID { get { return long.Parse(id); } }

		/// <summary>
		/// insert sql
		/// </summary>
		public override bool InsertDatabase() {
			// ID parses id with long.Parse and throws if it is null or not an integer.
			string sql = string.Format(@"insert into trn_training_stone_stack(
id, mst_training_stone_id, count)
values(
{0}, {1}, {2});", ID, mst_training_stone_id, count);

			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// update sql
		/// </summary>
		public override bool UpdateDatabase() {
			// {0} sits only in the where clause, so the stack id stays fixed.
			string sql = string.Format(@"update trn_training_stone_stack set
mst_training_stone_id = {1}, count = {2}
where id = {0};", ID, mst_training_stone_id, count);
			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// replace sql
		/// </summary>
		public override bool UpsertDatabase() {
			// replace removes a row with the same id, then inserts this one.
			string sql = string.Format(@"replace into trn_training_stone_stack(
id, mst_training_stone_id, count)
values(
{0}, {1}, {2});", ID, mst_training_stone_id, count);

			return SqliteManager.ExecuteNonQuery(sql);
		}
		/// <summary>
		/// delete
		/// </summary>
		public override bool DeleteDatabase() {
			// The stored id string is used as is here.
			string sql = string.Format(@"delete from trn_training_stone_stack where id = {0};", id);
			return SqliteManager.ExecuteNonQuery(sql);
		}
		#endregion
	}
}
