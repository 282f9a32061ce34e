/*
 * Character master row, filled from a keyed row and written to the local mst_character table
 * through the three insert-SQL methods. common.Character takes its base stats and its master-only
 * fields from this record, but never reads sale_amount or navi_id. In C# the stat field for int is
 * written @int because int is a keyword, while the column name stays int in both the row key and
 * the SQL.
 */
using UnityEngine;

namespace mst
{
	[System.Serializable]
	public class mst_Character : MstBase
	{
		public		int		id;										// ID
		public		string	name;									// 名前
		public		string	kana;									// 名前かな
		public		int		rare;									// レア度
		public		int		organization_id;						// 組織
		public		int		thought_id;								// 思想
		public		int		hp;										// HP
		public		int		str;									// 撃剣
		public		int		vit;									// 防御
		public		int		dex;									// 銃術
		public		int		pie;									// 医術
		public		int		agi;									// 俊敏
		public		int		@int;									// 学識
		public		int		luk;									// 命運
		public		int		str_growth;								// 撃剣の成長
		public		int		vit_growth;								// 防御の成長
		public		int		dex_growth;								// 銃術の成長
		public		int		pie_growth;								// 医術の成長
		public		int		agi_growth;								// 俊敏の成長
		public		int		int_growth;								// 学識の成長
		public		int		luk_growth;								// 命運の成長
		public		string	skill_id;								// スキルID (カンマ区切り)
		public		int		skill_count_max;						// スキル数上限
		public		int		sale_amount;							// 離別時の金額
		public		int		navi_id;								// ナビゲーターID
		public		int		asset_bundle_id;						// アセットバンドルID
		public		string	description;							// 説明文

		/// <summary>
		/// Each column is parsed only when present, so missing columns leave 0 or null. A present
		/// but non-numeric value makes int.Parse throw.
		/// </summary>
		public mst_Character(DataRow dr)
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
			if (dr.ContainsKey("rare")) {
				rare = int.Parse(dr["rare"].ToString());
			}
			if (dr.ContainsKey("organization_id")) {
				organization_id = int.Parse(dr["organization_id"].ToString());
			}
			if (dr.ContainsKey("thought_id")) {
				thought_id = int.Parse(dr["thought_id"].ToString());
			}
			if (dr.ContainsKey("hp")) {
				hp = int.Parse(dr["hp"].ToString());
			}
			if (dr.ContainsKey("str")) {
				str = int.Parse(dr["str"].ToString());
			}
			if (dr.ContainsKey("vit")) {
				vit = int.Parse(dr["vit"].ToString());
			}
			if (dr.ContainsKey("dex")) {
				dex = int.Parse(dr["dex"].ToString());
			}
			if (dr.ContainsKey("pie")) {
				pie = int.Parse(dr["pie"].ToString());
			}
			if (dr.ContainsKey("agi")) {
				agi = int.Parse(dr["agi"].ToString());
			}
			// Row key "int" fills the escaped field @int.
			if (dr.ContainsKey("int")) {
				@int = int.Parse(dr["int"].ToString());
			}
			if (dr.ContainsKey("luk")) {
				luk = int.Parse(dr["luk"].ToString());
			}
			if (dr.ContainsKey("str_growth")) {
				str_growth = int.Parse(dr["str_growth"].ToString());
			}
			if (dr.ContainsKey("vit_growth")) {
				vit_growth = int.Parse(dr["vit_growth"].ToString());
			}
			if (dr.ContainsKey("dex_growth")) {
				dex_growth = int.Parse(dr["dex_growth"].ToString());
			}
			if (dr.ContainsKey("pie_growth")) {
				pie_growth = int.Parse(dr["pie_growth"].ToString());
			}
			if (dr.ContainsKey("agi_growth")) {
				agi_growth = int.Parse(dr["agi_growth"].ToString());
			}
			if (dr.ContainsKey("int_growth")) {
				int_growth = int.Parse(dr["int_growth"].ToString());
			}
			if (dr.ContainsKey("luk_growth")) {
				luk_growth = int.Parse(dr["luk_growth"].ToString());
			}
			// Kept as the raw comma-separated text. It is not split into ids here.
			if (dr.ContainsKey("skill_id")) {
				skill_id = dr["skill_id"].ToString();
			}
			if (dr.ContainsKey("skill_count_max")) {
				skill_count_max = int.Parse(dr["skill_count_max"].ToString());
			}
			if (dr.ContainsKey("sale_amount")) {
				sale_amount = int.Parse(dr["sale_amount"].ToString());
			}
			if (dr.ContainsKey("navi_id")) {
				navi_id = int.Parse(dr["navi_id"].ToString());
			}
			if (dr.ContainsKey("asset_bundle_id")) {
				asset_bundle_id = int.Parse(dr["asset_bundle_id"].ToString());
			}
			if (dr.ContainsKey("description")) {
				description = dr["description"].ToString();
			}
		}

		public override bool InsertDatabase()
		{
			// The 27 columns appear in the same order as the values. name, kana, skill_id and
			// description are the four escaped, quoted strings, and every other value is a bare
			// number.
			string sql = "insert into mst_character (\nid, name, kana, rare, organization_id, thought_id, hp, str, vit, dex, pie, agi, int, luk, str_growth, vit_growth, dex_growth, pie_growth, agi_growth, int_growth, luk_growth, skill_id, skill_count_max, sale_amount, navi_id, asset_bundle_id, description)\nvalues(\n" +
						id + ", '" +
						SqlText.Escape(name) + "', '" +
						SqlText.Escape(kana) + "', " +
						rare + ", " +
						organization_id + ", " +
						thought_id + ", " +
						hp + ", " +
						str + ", " +
						vit + ", " +
						dex + ", " +
						pie + ", " +
						agi + ", " +
						@int + ", " +
						luk + ", " +
						str_growth + ", " +
						vit_growth + ", " +
						dex_growth + ", " +
						pie_growth + ", " +
						agi_growth + ", " +
						int_growth + ", " +
						luk_growth + ", '" +
						SqlText.Escape(skill_id) + "', " +
						skill_count_max + ", " +
						sale_amount + ", " +
						navi_id + ", " +
						asset_bundle_id + ", '" +
						SqlText.Escape(description) + "')";
			// Returns the success flag from ExecuteNonQuery.
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			// Same column list as InsertDatabase, on one line. It is the header that InsertValues
			// tuples are appended to.
			return "insert into mst_character (id, name, kana, rare, organization_id, thought_id, hp, str, vit, dex, pie, agi, int, luk, str_growth, vit_growth, dex_growth, pie_growth, agi_growth, int_growth, luk_growth, skill_id, skill_count_max, sale_amount, navi_id, asset_bundle_id, description) values";
		}

		public override string InsertValues()
		{
			// One value tuple. For example, id 7 named A starts as "(7, 'A', '…". Adding a column
			// means editing this, the header and InsertDatabase together.
			return "(" +
						id + ", '" +
						SqlText.Escape(name) + "', '" +
						SqlText.Escape(kana) + "', " +
						rare + ", " +
						organization_id + ", " +
						thought_id + ", " +
						hp + ", " +
						str + ", " +
						vit + ", " +
						dex + ", " +
						pie + ", " +
						agi + ", " +
						@int + ", " +
						luk + ", " +
						str_growth + ", " +
						vit_growth + ", " +
						dex_growth + ", " +
						pie_growth + ", " +
						agi_growth + ", " +
						int_growth + ", " +
						luk_growth + ", '" +
						SqlText.Escape(skill_id) + "', " +
						skill_count_max + ", " +
						sale_amount + ", " +
						navi_id + ", " +
						asset_bundle_id + ", '" +
						SqlText.Escape(description) + "')";
		}
	}
}
