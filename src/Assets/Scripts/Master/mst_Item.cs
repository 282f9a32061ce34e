/*
 * Holds one item master row with its text, storage type, effect value, sale price and asset bundle
 * id, and builds the mst_item insert either as a whole statement or as one batch tuple.
 */
using UnityEngine;

namespace mst
{
	[System.Serializable]
	public class mst_Item : MstBase
	{
		public		int		id;										// ID
		public		string	name;									// 名前
		public		string	kana;									// 名前かな
		public		int		storage_type;							// 保管場所(1=武器/盾/アクセ,2=アイテム)
		public		int		effect_value;							// 効果値
		public		int		sale_price;								// 売値
		public		string	description;							// 説明文
		public		int		asset_bundle_id;						// アセットバンドルID

		public override bool InsertDatabase()
		{
			// name, kana and description are escaped and quoted, while storage_type, effect_value,
			// sale_price and asset_bundle_id are plain integers. This statement, InsertValuesInit
			// and InsertValues all use the same eight columns in the same order.
			string sql = "insert into mst_item (\nid, name, kana, storage_type, effect_value, sale_price, description, asset_bundle_id)\nvalues(\n" +
						id + ", '" +
						SqlText.Escape(name) + "', '" +
						SqlText.Escape(kana) + "', " +
						storage_type + ", " +
						effect_value + ", " +
						sale_price + ", '" +
						SqlText.Escape(description) + "', " +
						asset_bundle_id + ")";
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_item (id, name, kana, storage_type, effect_value, sale_price, description, asset_bundle_id) values";
		}

		public override string InsertValues()
		{
			return "(" +
						id + ", '" +
						SqlText.Escape(name) + "', '" +
						SqlText.Escape(kana) + "', " +
						storage_type + ", " +
						effect_value + ", " +
						sale_price + ", '" +
						SqlText.Escape(description) + "', " +
						asset_bundle_id + ")";
		}
	}
}
