using System;
using UnityEngine;

namespace trn {
	/// <summary>
	/// シードスタックテーブル
	/// </summary>
	[Serializable]
	public class trn_SeedStack : TrnBase {

		/// <summary>
		/// スタックID
		/// </summary>
		[SerializeField]
		private string id;
		/// <summary>
		/// 所持シードマスタID
		/// </summary>
		public int mst_seed_id;
		/// <summary>
		/// 所持数
		/// </summary>
		public int count;
		#region Function
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_SeedStack() {}

		/// <summary>
		/// ID
		/// </summary>
		public long ID { get { return long.Parse(id); } }

		/// <summary>
		/// insert sql
		/// </summary>
		public override bool InsertDatabase() {
			// long.Parse in ID throws if id is null or not an integer.
			string sql = string.Format(@"insert into trn_seed_stack(
id, mst_seed_id, count)
values(
{0}, {1}, {2});", ID, mst_seed_id, count);

			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// update sql
		/// </summary>
		public override bool UpdateDatabase() {
			// Only mst_seed_id and count are set; {0} picks the row.
			string sql = string.Format(@"update trn_seed_stack set
mst_seed_id = {1}, count = {2}
where id = {0};", ID, mst_seed_id, count);
			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// replace sql
		/// </summary>
		public override bool UpsertDatabase() {
			// replace inserts a new row or overwrites the one with the same id.
			string sql = string.Format(@"replace into trn_seed_stack(
id, mst_seed_id, count)
values(
{0}, {1}, {2});", ID, mst_seed_id, count);

			return SqliteManager.ExecuteNonQuery(sql);
		}
		/// <summary>
		/// delete
		/// </summary>
		public override bool DeleteDatabase() {
			// Formats the raw id string without parsing it.
			string sql = string.Format(@"delete from trn_seed_stack where id = {0};", id);
			return SqliteManager.ExecuteNonQuery(sql);
		}
		#endregion
	}
}
