/*
 * Keeps one adventurer's ten skill slots and nine equipment slots as a row of trn_player_unit,
 * keyed by the character stack ID rather than an id of its own. Fields are filled either by Unity
 * serialization or from a DataRow whose keys match the column names. Insert, update, replace and
 * delete each format the fields into one SQL statement for SqliteManager.ExecuteNonQuery and
 * return its result; all but delete read the key through Trn_character_stack_id, which parses the
 * stored text.
 */
using System;
using UnityEngine;

namespace trn {
	/// <summary>
	/// 冒険者テーブル (スキル・装備)
	/// </summary>
	[Serializable]
	public class trn_PlayerUnit : TrnBase {

		/// <summary>
		/// キャラクタースタックID
		/// </summary>
		[SerializeField]
		private string trn_character_stack_id;
		/// <summary>
		/// スキル1
		/// </summary>
		public int skill_1;
		/// <summary>
		/// スキル2
		/// </summary>
		public int skill_2;
		/// <summary>
		/// スキル3
		/// </summary>
		public int skill_3;
		/// <summary>
		/// スキル4
		/// </summary>
		public int skill_4;
		/// <summary>
		/// スキル5
		/// </summary>
		public int skill_5;
		/// <summary>
		/// スキル6
		/// </summary>
		public int skill_6;
		/// <summary>
		/// スキル7
		/// </summary>
		public int skill_7;
		/// <summary>
		/// スキル8
		/// </summary>
		public int skill_8;
		/// <summary>
		/// スキル9
		/// </summary>
		public int skill_9;
		/// <summary>
		/// スキル10
		/// </summary>
		public int skill_10;
		/// <summary>
		/// 武器のスタックID ("0" = なし)
		/// </summary>
		public string equipment_weapon_1;
		/// <summary>
		/// 頭のスタックID ("0" = なし)
		/// </summary>
		public string equipment_helmet;
		/// <summary>
		/// 胴のスタックID ("0" = なし)
		/// </summary>
		public string equipment_armor;
		/// <summary>
		/// 腕のスタックID ("0" = なし)
		/// </summary>
		public string equipment_gloves;
		/// <summary>
		/// 盾のスタックID ("0" = なし)
		/// </summary>
		public string equipment_shield;
		/// <summary>
		/// 外套のスタックID ("0" = なし)
		/// </summary>
		public string equipment_mantle;
		/// <summary>
		/// 足のスタックID ("0" = なし)
		/// </summary>
		public string equipment_foot;
		/// <summary>
		/// アクセサリ1のスタックID ("0" = なし)
		/// </summary>
		public string equipment_accessories_1;
		/// <summary>
		/// アクセサリ2のスタックID ("0" = なし)
		/// </summary>
		public string equipment_accessories_2;
		#region Function
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_PlayerUnit() {}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_PlayerUnit(DataRow dr) {
			// The key is copied as text and parsed only when Trn_character_stack_id is read, so a
			// missing key leaves it null and that later read throws.
			if (dr.ContainsKey("trn_character_stack_id")) { trn_character_stack_id = dr["trn_character_stack_id"].ToString(); }
			// Skill values go through ToString and int.Parse, so a stored 7 becomes 7 and a
			// non-numeric value throws here; an absent key leaves the slot at 0.
			if (dr.ContainsKey("skill_1")) { skill_1 = int.Parse(dr["skill_1"].ToString()); }
			if (dr.ContainsKey("skill_2")) { skill_2 = int.Parse(dr["skill_2"].ToString()); }
			if (dr.ContainsKey("skill_3")) { skill_3 = int.Parse(dr["skill_3"].ToString()); }
			if (dr.ContainsKey("skill_4")) { skill_4 = int.Parse(dr["skill_4"].ToString()); }
			if (dr.ContainsKey("skill_5")) { skill_5 = int.Parse(dr["skill_5"].ToString()); }
			if (dr.ContainsKey("skill_6")) { skill_6 = int.Parse(dr["skill_6"].ToString()); }
			if (dr.ContainsKey("skill_7")) { skill_7 = int.Parse(dr["skill_7"].ToString()); }
			if (dr.ContainsKey("skill_8")) { skill_8 = int.Parse(dr["skill_8"].ToString()); }
			if (dr.ContainsKey("skill_9")) { skill_9 = int.Parse(dr["skill_9"].ToString()); }
			// In every statement the placeholders follow this field order, with {0} the key and
			// skill_10 as {10}.
			if (dr.ContainsKey("skill_10")) { skill_10 = int.Parse(dr["skill_10"].ToString()); }
			// Equipment slots stay as strings: the stack ID text is copied unchanged, with "0"
			// meaning the slot is empty.
			if (dr.ContainsKey("equipment_weapon_1")) { equipment_weapon_1 = dr["equipment_weapon_1"].ToString(); }
			if (dr.ContainsKey("equipment_helmet")) { equipment_helmet = dr["equipment_helmet"].ToString(); }
			if (dr.ContainsKey("equipment_armor")) { equipment_armor = dr["equipment_armor"].ToString(); }
			if (dr.ContainsKey("equipment_gloves")) { equipment_gloves = dr["equipment_gloves"].ToString(); }
			if (dr.ContainsKey("equipment_shield")) { equipment_shield = dr["equipment_shield"].ToString(); }
			if (dr.ContainsKey("equipment_mantle")) { equipment_mantle = dr["equipment_mantle"].ToString(); }
			if (dr.ContainsKey("equipment_foot")) { equipment_foot = dr["equipment_foot"].ToString(); }
			if (dr.ContainsKey("equipment_accessories_1")) { equipment_accessories_1 = dr["equipment_accessories_1"].ToString(); }
			// Any equipment column absent from the row leaves its slot null, not "0".
			if (dr.ContainsKey("equipment_accessories_2")) { equipment_accessories_2 = dr["equipment_accessories_2"].ToString(); }
		}

		/// <summary>
		/// キャラクタースタックID
		/// </summary>
		public long Trn_character_stack_id { get { return long.Parse(trn_character_stack_id); } }

		/// <summary>
		/// insert sql
		/// </summary>
		public override bool InsertDatabase() {
			// Equipment strings are placed without quotes, so each slot must hold numeric text; an
			// empty slot with "0" writes the number 0.
			string sql = string.Format(@"insert into trn_player_unit(
trn_character_stack_id, skill_1, skill_2, skill_3, skill_4,
skill_5, skill_6, skill_7, skill_8, skill_9,
skill_10, equipment_weapon_1, equipment_helmet, equipment_armor, equipment_gloves,
equipment_shield, equipment_mantle, equipment_foot, equipment_accessories_1, equipment_accessories_2)
values(
{0}, {1}, {2}, {3}, {4}, 
{5}, {6}, {7}, {8}, {9}, 
{10}, {11}, {12}, {13}, {14}, 
{15}, {16}, {17}, {18}, {19});", Trn_character_stack_id, skill_1, skill_2, skill_3, skill_4, skill_5, skill_6, skill_7, skill_8, skill_9, skill_10, equipment_weapon_1, equipment_helmet, equipment_armor, equipment_gloves, equipment_shield, equipment_mantle, equipment_foot, equipment_accessories_1, equipment_accessories_2);

			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// update sql
		/// </summary>
		public override bool UpdateDatabase() {
			// The key appears only in the where clause, so an update cannot move the row to
			// another character; it rewrites all nineteen other columns.
			string sql = string.Format(@"update trn_player_unit set
skill_1 = {1}, skill_2 = {2}, skill_3 = {3}, skill_4 = {4},
skill_5 = {5}, skill_6 = {6}, skill_7 = {7}, skill_8 = {8},
skill_9 = {9}, skill_10 = {10}, equipment_weapon_1 = {11}, equipment_helmet = {12},
equipment_armor = {13}, equipment_gloves = {14}, equipment_shield = {15}, equipment_mantle = {16},
equipment_foot = {17}, equipment_accessories_1 = {18}, equipment_accessories_2 = {19}
where trn_character_stack_id = {0};", Trn_character_stack_id, skill_1, skill_2, skill_3, skill_4, skill_5, skill_6, skill_7, skill_8, skill_9, skill_10, equipment_weapon_1, equipment_helmet, equipment_armor, equipment_gloves, equipment_shield, equipment_mantle, equipment_foot, equipment_accessories_1, equipment_accessories_2);
			return SqliteManager.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// replace sql
		/// </summary>
		public override bool UpsertDatabase() {
			// Replace drops any row clashing on a unique key and inserts this one, so it saves the
			// unit whether or not a row for this character already exists.
			string sql = string.Format(@"replace into trn_player_unit(
trn_character_stack_id, skill_1, skill_2, skill_3, skill_4,
skill_5, skill_6, skill_7, skill_8, skill_9,
skill_10, equipment_weapon_1, equipment_helmet, equipment_armor, equipment_gloves,
equipment_shield, equipment_mantle, equipment_foot, equipment_accessories_1, equipment_accessories_2)
values(
{0}, {1}, {2}, {3}, {4}, 
{5}, {6}, {7}, {8}, {9}, 
{10}, {11}, {12}, {13}, {14}, 
{15}, {16}, {17}, {18}, {19});", Trn_character_stack_id, skill_1, skill_2, skill_3, skill_4, skill_5, skill_6, skill_7, skill_8, skill_9, skill_10, equipment_weapon_1, equipment_helmet, equipment_armor, equipment_gloves, equipment_shield, equipment_mantle, equipment_foot, equipment_accessories_1, equipment_accessories_2);

			return SqliteManager.ExecuteNonQuery(sql);
		}
		/// <summary>
		/// delete
		/// </summary>
		public override bool DeleteDatabase() {
			// Matches on the stored key text directly, with no parse through
			// Trn_character_stack_id.
			string sql = string.Format(@"delete from trn_player_unit where trn_character_stack_id = {0};", trn_character_stack_id);
			// This statement removes only the unit row; the character stack row sharing the same
			// ID is not touched by it.
			return SqliteManager.ExecuteNonQuery(sql);
		}
		#endregion
	}
}
