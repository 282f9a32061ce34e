using System;
using UnityEngine;

namespace trn {
	/// <summary>
	/// ボルタック商店購入数テーブル
	/// </summary>
	[Serializable]
	public class trn_BoltacShop : TrnBase {

		/// <summary>
		/// スタックID
		/// </summary>
		[SerializeField]
		private string id;
		/// <summary>
		/// ボルタック商店マスタID
		/// </summary>
		public int mst_boltac_shop_id;
		/// <summary>
		/// 購入数
		/// </summary>
		public int buy_num;
		#region Function
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_BoltacShop() {}

		/// <summary>
		/// ID
		/// </summary>
		public long ID { get { return long.Parse(id); } }

		/// <summary>
		/// insert sql
		/// </summary>
		public override bool InsertDatabase() {
			// ID parses id as long, so a non-numeric or null id throws before the SQL is built.
			string sql = string.Format(@"insert into trn_boltac_shop(
id, mst_boltac_shop_id, buy_num)
values(
{0}, {1}, {2});", ID, mst_boltac_shop_id, buy_num);

			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// update sql
		/// </summary>
		public override bool UpdateDatabase() {
			// {0} is used only in the where clause, keeping the same numbering as the insert.
			string sql = string.Format(@"update trn_boltac_shop set
mst_boltac_shop_id = {1}, buy_num = {2}
where id = {0};", ID, mst_boltac_shop_id, buy_num);
			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// replace sql
		/// </summary>
		public override bool UpsertDatabase() {
			// replace into overwrites the whole row that has the same id.
			string sql = string.Format(@"replace into trn_boltac_shop(
id, mst_boltac_shop_id, buy_num)
values(
{0}, {1}, {2});", ID, mst_boltac_shop_id, buy_num);

			return SqliteManager.ExecuteNonQuery(sql);
		}
		/// <summary>
		/// delete
		/// </summary>
		public override bool DeleteDatabase() {
			// Uses the raw id string, so no parse happens here.
			string sql = string.Format(@"delete from trn_boltac_shop where id = {0};", id);
			return SqliteManager.ExecuteNonQuery(sql);
		}
		#endregion
	}
}
