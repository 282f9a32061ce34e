/*
 * Holds one weapon master record and moves it between a DataRow and the mst_weapon SQLite table.
 * The constructor copies each column found in the row into the public fields, parsing the numeric
 * columns with int.Parse. The insert methods turn those same fields back into SQL text in two
 * ways: as one complete statement run through SqliteManager, or as a shared column header plus one
 * value tuple per record. The column list and the field order appear three times and must stay
 * aligned.
 */
using UnityEngine;

namespace mst
{
	[System.Serializable]
	public class mst_Weapon : MstBase 
	{
		public		int		id;
		public		string	name;									// 名前
		public		string	kana;									// 名前かな
		public		int		type;									// 種別(武器の種別ではなく 武器、盾、アクセの種別です)
		public		int		category;								// 武器入手先(1=初心者、2=冒険者、3=ガチャ，0=条件無し)
		public		int		storage_type;							// 保管場所(1=武器/盾/アクセ,2=アイテム)
		public		int		rare;									// レア度
		public		int		max_training_value;						// アイテム強化の成長値上限
		public		int		min_power;								// 最低威力
		public		int		max_power;								// 最高威力
		public		int		attack_count;							// 攻撃回数
		public		int		hit;									// 命中率
		public		int		range;									// 攻撃範囲
		/// <summary>
		/// Stored as text, so it is written into the SQL quoted and escaped, unlike the numeric
		/// stat fields around it.
		/// </summary>
		public		string	attack_type;							// 攻撃タイプ(A=物理、M=魔法、C=悪)
		public		int		self_organization_id;					// 推奨組織
		public		int		self_thought_id;						// 推奨思想
		public		int		enemy_organization_id;					// 有効組織
		public		int		enemy_thought_id;						// 有効思想
		/// <summary>
		/// The six enchant slots are separate columns. Each one is parsed and inserted on its own,
		/// so a missing column leaves only that slot at 0.
		/// </summary>
		public		int		mst_enchant_id_1;						// エンチャント1
		public		int		mst_enchant_id_2;						// エンチャント2
		public		int		mst_enchant_id_3;						// エンチャント3
		public		int		mst_enchant_id_4;						// エンチャント4
		public		int		mst_enchant_id_5;						// エンチャント5
		public		int		mst_enchant_id_6;						// エンチャント6
		public		int		sale_price;								// 売値
		public		string	description;							// 説明文
		public		int		asset_bundle_id;						// アセットバンドルID

		/// <summary>
		/// Each field is set only when its key exists in the row, so missing keys keep the C#
		/// defaults: 0 for int and null for string. Numeric columns go through ToString and then
		/// int.Parse. A value that is present but not numeric throws FormatException and stops
		/// construction; for example "12" gives 12, while "x" throws.
		/// </summary>
		public mst_Weapon(DataRow dr) 
		{
			if (dr.ContainsKey("id")) {
				id = int.Parse(dr["id"].ToString());
			}
			if (dr.ContainsKey("name")) {
				name = dr["name"].ToString();
			}
			if (dr.ContainsKey("kana")) {
				kana = dr["kana"].ToString();
			}
			if (dr.ContainsKey("type")) {
				type = int.Parse(dr["type"].ToString());
			}
			if (dr.ContainsKey("category")) {
				category = int.Parse(dr["category"].ToString());
			}
			if (dr.ContainsKey("storage_type")) {
				storage_type = int.Parse(dr["storage_type"].ToString());
			}
			if (dr.ContainsKey("rare")) {
				rare = int.Parse(dr["rare"].ToString());
			}
			if (dr.ContainsKey("max_training_value")) {
				max_training_value = int.Parse(dr["max_training_value"].ToString());
			}
			if (dr.ContainsKey("min_power")) {
				min_power = int.Parse(dr["min_power"].ToString());
			}
			if (dr.ContainsKey("max_power")) {
				max_power = int.Parse(dr["max_power"].ToString());
			}
			if (dr.ContainsKey("attack_count")) {
				attack_count = int.Parse(dr["attack_count"].ToString());
			}
			if (dr.ContainsKey("hit")) {
				hit = int.Parse(dr["hit"].ToString());
			}
			if (dr.ContainsKey("range")) {
				range = int.Parse(dr["range"].ToString());
			}
			if (dr.ContainsKey("attack_type")) {
				attack_type = dr["attack_type"].ToString();
			}
			if (dr.ContainsKey("self_organization_id")) {
				self_organization_id = int.Parse(dr["self_organization_id"].ToString());
			}
			if (dr.ContainsKey("self_thought_id")) {
				self_thought_id = int.Parse(dr["self_thought_id"].ToString());
			}
			if (dr.ContainsKey("enemy_organization_id")) {
				enemy_organization_id = int.Parse(dr["enemy_organization_id"].ToString());
			}
			if (dr.ContainsKey("enemy_thought_id")) {
				enemy_thought_id = int.Parse(dr["enemy_thought_id"].ToString());
			}
			if (dr.ContainsKey("mst_enchant_id_1")) {
				mst_enchant_id_1 = int.Parse(dr["mst_enchant_id_1"].ToString());
			}
			if (dr.ContainsKey("mst_enchant_id_2")) {
				mst_enchant_id_2 = int.Parse(dr["mst_enchant_id_2"].ToString());
			}
			if (dr.ContainsKey("mst_enchant_id_3")) {
				mst_enchant_id_3 = int.Parse(dr["mst_enchant_id_3"].ToString());
			}
			if (dr.ContainsKey("mst_enchant_id_4")) {
				mst_enchant_id_4 = int.Parse(dr["mst_enchant_id_4"].ToString());
			}
			if (dr.ContainsKey("mst_enchant_id_5")) {
				mst_enchant_id_5 = int.Parse(dr["mst_enchant_id_5"].ToString());
			}
			if (dr.ContainsKey("mst_enchant_id_6")) {
				mst_enchant_id_6 = int.Parse(dr["mst_enchant_id_6"].ToString());
			}
			if (dr.ContainsKey("sale_price")) {
				sale_price = int.Parse(dr["sale_price"].ToString());
			}
			if (dr.ContainsKey("description")) {
				description = dr["description"].ToString();
			}
			if (dr.ContainsKey("asset_bundle_id")) {
				asset_bundle_id = int.Parse(dr["asset_bundle_id"].ToString());
			}
		}

		// SQL文字列リテラル用にシングルクォートをエスケープする
		private static string EscapeSql(string value)
		{
			// Doubling each single quote stops a quote inside the value from ending the SQL
			// literal; for example it's becomes it''s. A null value stays null, and concatenating
			// null adds no text between the surrounding quotes.
			return value == null ? null : value.Replace("'", "''");
		}

	    public override bool InsertDatabase()
		{
			// Builds one insert statement with the values in the same order as the column list.
			// String fields are escaped and wrapped in single quotes, and numeric fields are
			// written bare.
			string sql = "insert into mst_weapon (\nid, name, kana, type, category, storage_type, rare, max_training_value, min_power, max_power, attack_count, hit, range, attack_type, self_organization_id, self_thought_id, enemy_organization_id, enemy_thought_id, mst_enchant_id_1, mst_enchant_id_2, mst_enchant_id_3, mst_enchant_id_4, mst_enchant_id_5, mst_enchant_id_6, sale_price, description, asset_bundle_id)\nvalues(\n" +
						id + ", '" +
						EscapeSql(name) + "', '" +
						EscapeSql(kana) + "', " +
						type + ", " +
						category + ", " +
						storage_type + ", " +
						rare + ", " +
						max_training_value + ", " +
						min_power + ", " +
						max_power + ", " +
						attack_count + ", " +
						hit + ", " +
						range + ", '" +
						EscapeSql(attack_type) + "', " +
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
						EscapeSql(description) + "', " +
						asset_bundle_id + ")";
			// The method returns whatever SqliteManager.ExecuteNonQuery reports for this
			// statement.
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit() 
		{
			// Returns only the column header ending in the keyword values, with no tuple after it.
			// It pairs with one or more InsertValues tuples.
			return "insert into mst_weapon (id, name, kana, type, category, storage_type, rare, max_training_value, min_power, max_power, attack_count, hit, range, attack_type, self_organization_id, self_thought_id, enemy_organization_id, enemy_thought_id, mst_enchant_id_1, mst_enchant_id_2, mst_enchant_id_3, mst_enchant_id_4, mst_enchant_id_5, mst_enchant_id_6, sale_price, description, asset_bundle_id) values";
		}
			
		public override string InsertValues()
		{
			// Produces one parenthesized tuple in the same column order as InsertValuesInit, with
			// no leading comma and no trailing semicolon. This lets several tuples be joined with
			// commas after the header.
			return "(" + 
						id + ", '" +
						EscapeSql(name) + "', '" +
						EscapeSql(kana) + "', " +
						type + ", " +
						category + ", " +
						storage_type + ", " +
						rare + ", " +
						max_training_value + ", " +
						min_power + ", " +
						max_power + ", " +
						attack_count + ", " +
						hit + ", " +
						range + ", '" +
						EscapeSql(attack_type) + "', " +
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
						EscapeSql(description) + "', " +
						asset_bundle_id + ")";
		}
	}
}
