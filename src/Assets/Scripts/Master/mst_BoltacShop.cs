/*
 * Shop listing master row, turned into insert SQL for mst_boltac_shop either as one full statement
 * or as a header plus value tuples. The two datetime strings are escaped and quoted as plain text,
 * not converted to dates, so they keep whatever format the received data holds.
 */
using UnityEngine;

namespace mst
{
	[System.Serializable]
	public class mst_BoltacShop : MstBase
	{
		public		int		id;										// ID
		public		int		goods_type;								// 商品種別(def.GoodsType)
		public		int		mst_id;									// 商品のマスタID
		public		int		price;									// 価格
		public		int		stock;									// 在庫(0=無制限)
		public		int		sort;									// 並び順
		public		string	start_datetime;							// 販売開始日時
		public		string	end_datetime;							// 販売終了日時

		public override bool InsertDatabase()
		{
			string sql = "insert into mst_boltac_shop (\nid, goods_type, mst_id, price, stock, sort, start_datetime, end_datetime)\nvalues(\n" +
						id + ", " +
						goods_type + ", " +
						mst_id + ", " +
						price + ", " +
						stock + ", " +
						sort + ", '" +
						SqlText.Escape(start_datetime) + "', '" +
						SqlText.Escape(end_datetime) + "')";
			// Returns the success flag from ExecuteNonQuery.
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_boltac_shop (id, goods_type, mst_id, price, stock, sort, start_datetime, end_datetime) values";
		}

		/// <summary>
		/// One value tuple. Its eight values follow the header's column order.
		/// </summary>
		public override string InsertValues()
		{
			return "(" +
						id + ", " +
						goods_type + ", " +
						mst_id + ", " +
						price + ", " +
						stock + ", " +
						sort + ", '" +
						SqlText.Escape(start_datetime) + "', '" +
						SqlText.Escape(end_datetime) + "')";
		}
	}
}
