/*
 * Holds one armour master row: text, slot and source codes, rarity, training cap, defence stats,
 * organization and thought ids, six enchantment slots, price and asset bundle id. It turns that
 * row into SQL for mst_guard in one of two forms. The first is a complete insert run through
 * SqliteManager. The second is a value tuple to append after the statement head returned by
 * InsertValuesInit. The three column lists must stay aligned, since each value is matched to its
 * column only by position.
 */
using UnityEngine;

namespace mst
{
	[System.Serializable]
	public class mst_Guard : MstBase
	{
		public		int		id;										// ID
		public		string	name;									// 名前
		public		string	kana;									// 名前かな
		public		int		type;									// 防具種別(def.EquipmentType 頭、腕、胴、脚、足)
		public		int		category;								// 入手先(1=初心者、2=冒険者、3=ガチャ，0=条件無し)
		public		int		storage_type;							// 保管場所(1=武器/盾/アクセ,2=アイテム)
		public		int		rare;									// レア度
		public		int		max_training_value;						// アイテム強化の成長値上限
		public		int		physical_defense;						// 物理防御
		public		int		magic_defense;							// 魔法防御
		public		int		evasion_rate;							// 回避率
		public		int		self_organization_id;					// 推奨組織
		public		int		self_thought_id;						// 推奨思想
		public		int		enemy_organization_id;					// 有効組織
		public		int		enemy_thought_id;						// 有効思想
		public		int		mst_enchant_id_1;						// エンチャント1
		public		int		mst_enchant_id_2;						// エンチャント2
		public		int		mst_enchant_id_3;						// エンチャント3
		public		int		mst_enchant_id_4;						// エンチャント4
		public		int		mst_enchant_id_5;						// エンチャント5
		public		int		mst_enchant_id_6;						// エンチャント6
		public		int		sale_price;								// 売値
		public		string	description;							// 説明文
		public		int		asset_bundle_id;						// アセットバンドルID

		public override bool InsertDatabase()
		{
			// name, kana and description are the only escaped, quoted values, and every other
			// column is appended as a plain integer. mst_enchant_id_1 to mst_enchant_id_6 fill the
			// six enchantment columns in slot order, and an empty slot left at 0 is written as 0.
			string sql = "insert into mst_guard (\nid, name, kana, type, category, storage_type, rare, max_training_value, physical_defense, magic_defense, evasion_rate, self_organization_id, self_thought_id, enemy_organization_id, enemy_thought_id, mst_enchant_id_1, mst_enchant_id_2, mst_enchant_id_3, mst_enchant_id_4, mst_enchant_id_5, mst_enchant_id_6, sale_price, description, asset_bundle_id)\nvalues(\n" +
						id + ", '" +
						SqlText.Escape(name) + "', '" +
						SqlText.Escape(kana) + "', " +
						type + ", " +
						category + ", " +
						storage_type + ", " +
						rare + ", " +
						max_training_value + ", " +
						physical_defense + ", " +
						magic_defense + ", " +
						evasion_rate + ", " +
						self_organization_id + ", " +
						self_thought_id + ", " +
						enemy_organization_id + ", " +
						enemy_thought_id + ", " +
						mst_enchant_id_1 + ", " +
						mst_enchant_id_2 + ", " +
						mst_enchant_id_3 + ", " +
						mst_enchant_id_4 + ", " +
						mst_enchant_id_5 + ", " +
						mst_enchant_id_6 + ", " +
						sale_price + ", '" +
						SqlText.Escape(description) + "', " +
						asset_bundle_id + ")";
			// Returns whatever ExecuteNonQuery reports for the statement; nothing in this method
			// checks or retries the result.
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_guard (id, name, kana, type, category, storage_type, rare, max_training_value, physical_defense, magic_defense, evasion_rate, self_organization_id, self_thought_id, enemy_organization_id, enemy_thought_id, mst_enchant_id_1, mst_enchant_id_2, mst_enchant_id_3, mst_enchant_id_4, mst_enchant_id_5, mst_enchant_id_6, sale_price, description, asset_bundle_id) values";
		}

		public override string InsertValues()
		{
			// Produces one parenthesised tuple of twenty-four values; for id 101 and type 2 it
			// starts "(101, '<name>', '<kana>', 2, ...". A batch needs the head from
			// InsertValuesInit followed by tuples like this one.
			return "(" +
						id + ", '" +
						SqlText.Escape(name) + "', '" +
						SqlText.Escape(kana) + "', " +
						type + ", " +
						category + ", " +
						storage_type + ", " +
						rare + ", " +
						max_training_value + ", " +
						physical_defense + ", " +
						magic_defense + ", " +
						evasion_rate + ", " +
						self_organization_id + ", " +
						self_thought_id + ", " +
						enemy_organization_id + ", " +
						enemy_thought_id + ", " +
						mst_enchant_id_1 + ", " +
						mst_enchant_id_2 + ", " +
						mst_enchant_id_3 + ", " +
						mst_enchant_id_4 + ", " +
						mst_enchant_id_5 + ", " +
						mst_enchant_id_6 + ", " +
						sale_price + ", '" +
						SqlText.Escape(description) + "', " +
						asset_bundle_id + ")";
		}
	}
}
