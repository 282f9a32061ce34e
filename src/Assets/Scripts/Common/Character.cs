/*
 * Holds one character's stats for display and comes from three sources: a keyed row of column
 * values, the master record alone for a character not yet owned, or an owned stack record plus its
 * master through Parse. SetMaster copies the fields only the master holds (growth, skill list,
 * skill limit, asset bundle, description), and both the master constructor and Parse call it
 * first. Derived properties turn the raw fields into lock state, abnormal state, remaining
 * experience, a "name Lv.n" label and a learned-skill count. The two cost methods pass level and
 * rarity to TempleDatabase.
 */
using System.Data;

namespace common
{
	public class Character
	{
		public long id;
		public int mst_character_id;
		public string name;
		public string kana;
		public int rare;
		public int organization_id;
		public int thought_id;
		public int level;
		public int exp;
		public int next_exp;
		public int hp;
		public int str;
		public int vit;
		public int dex;
		public int pie;
		public int agi;
		public int @int;
		public int luk;
		public int str_growth;
		public int vit_growth;
		public int dex_growth;
		public int pie_growth;
		public int agi_growth;
		public int int_growth;
		public int luk_growth;
		public string skill_id;				// スキルID (カンマ区切り)
		public int skill_count_max;
		public int asset_bundle_id;
		public string description;
		public int dead_flg;				// 0 = 正常、1～2 = 要治療、3 = 死亡
		/// <summary>
		/// The default is sixteen '0' characters, and IsAbnormal compares against exactly that
		/// text, so any other value counts as abnormal, including a null copied in by Parse.
		/// </summary>
		public string abnormal_condition = "0000000000000000";
		public int isLock;
		/// <summary>
		/// Only the row constructor fills these slots. The master constructor and Parse leave all
		/// ten at 0, so SkillCountString gives "0" for such characters.
		/// </summary>
		private int[] skills = new int[10];	// trn_player_unit の skill_1～skill_10

		public Character()
		{
		}

		/// <summary>
		/// Each field is set only when its column key is present, so a partial row leaves the rest
		/// at their defaults (0, null, or the all-zero abnormal string). Values are read through
		/// ToString and parsed, so a present but non-numeric value makes int.Parse throw.
		/// </summary>
		public Character(DataRow dr)
		{
			// The id is the only field parsed as a long. Every other number is an int.
			if (dr.ContainsKey("id")) { id = long.Parse(dr["id"].ToString()); }
			if (dr.ContainsKey("mst_character_id")) { mst_character_id = int.Parse(dr["mst_character_id"].ToString()); }
			if (dr.ContainsKey("name")) { name = dr["name"].ToString(); }
			if (dr.ContainsKey("kana")) { kana = dr["kana"].ToString(); }
			if (dr.ContainsKey("rare")) { rare = int.Parse(dr["rare"].ToString()); }
			if (dr.ContainsKey("organization_id")) { organization_id = int.Parse(dr["organization_id"].ToString()); }
			if (dr.ContainsKey("thought_id")) { thought_id = int.Parse(dr["thought_id"].ToString()); }
			if (dr.ContainsKey("level")) { level = int.Parse(dr["level"].ToString()); }
			if (dr.ContainsKey("exp")) { exp = int.Parse(dr["exp"].ToString()); }
			if (dr.ContainsKey("next_exp")) { next_exp = int.Parse(dr["next_exp"].ToString()); }
			if (dr.ContainsKey("hp")) { hp = int.Parse(dr["hp"].ToString()); }
			if (dr.ContainsKey("str")) { str = int.Parse(dr["str"].ToString()); }
			if (dr.ContainsKey("vit")) { vit = int.Parse(dr["vit"].ToString()); }
			if (dr.ContainsKey("dex")) { dex = int.Parse(dr["dex"].ToString()); }
			if (dr.ContainsKey("pie")) { pie = int.Parse(dr["pie"].ToString()); }
			if (dr.ContainsKey("agi")) { agi = int.Parse(dr["agi"].ToString()); }
			// The column is named "int" and goes into the escaped field @int.
			if (dr.ContainsKey("int")) { @int = int.Parse(dr["int"].ToString()); }
			if (dr.ContainsKey("luk")) { luk = int.Parse(dr["luk"].ToString()); }
			if (dr.ContainsKey("str_growth")) { str_growth = int.Parse(dr["str_growth"].ToString()); }
			if (dr.ContainsKey("vit_growth")) { vit_growth = int.Parse(dr["vit_growth"].ToString()); }
			if (dr.ContainsKey("dex_growth")) { dex_growth = int.Parse(dr["dex_growth"].ToString()); }
			if (dr.ContainsKey("pie_growth")) { pie_growth = int.Parse(dr["pie_growth"].ToString()); }
			if (dr.ContainsKey("agi_growth")) { agi_growth = int.Parse(dr["agi_growth"].ToString()); }
			if (dr.ContainsKey("int_growth")) { int_growth = int.Parse(dr["int_growth"].ToString()); }
			if (dr.ContainsKey("luk_growth")) { luk_growth = int.Parse(dr["luk_growth"].ToString()); }
			if (dr.ContainsKey("skill_id")) { skill_id = dr["skill_id"].ToString(); }
			if (dr.ContainsKey("skill_count_max")) { skill_count_max = int.Parse(dr["skill_count_max"].ToString()); }
			if (dr.ContainsKey("asset_bundle_id")) { asset_bundle_id = int.Parse(dr["asset_bundle_id"].ToString()); }
			if (dr.ContainsKey("description")) { description = dr["description"].ToString(); }
			if (dr.ContainsKey("dead_flg")) { dead_flg = int.Parse(dr["dead_flg"].ToString()); }
			if (dr.ContainsKey("abnormal_condition")) { abnormal_condition = dr["abnormal_condition"].ToString(); }
			if (dr.ContainsKey("isLock")) { isLock = int.Parse(dr["isLock"].ToString()); }
			for (int i = 0; i < skills.Length; i++)
			{
				// Slot i reads column "skill_" + (i + 1). For example, column skill_3 lands in
				// skills[2], and a missing column leaves its slot at 0.
				if (dr.ContainsKey("skill_" + (i + 1))) { skills[i] = int.Parse(dr["skill_" + (i + 1)].ToString()); }
			}
		}

		/// <summary>
		/// マスターから作成する (未所持のキャラクター)
		/// </summary>
		public Character(mst.mst_Character mc)
		{
			// Called first. id, level, exp and next_exp are never set here, so they stay 0.
			SetMaster(mc);
			mst_character_id = mc.id;
			name = mc.name;
			kana = mc.kana;
			rare = mc.rare;
			organization_id = mc.organization_id;
			thought_id = mc.thought_id;
			hp = mc.hp;
			str = mc.str;
			vit = mc.vit;
			dex = mc.dex;
			pie = mc.pie;
			agi = mc.agi;
			@int = mc.@int;
			luk = mc.luk;
		}

		/// <summary>
		/// キャラクタースタックとマスターから作成する
		/// </summary>
		public void Parse(trn.trn_CharacterStack cs, mst.mst_Character mc)
		{
			// Growth and skill fields come from the master, and all stats and progress come from
			// the stack. The master's own base stats are ignored here.
			SetMaster(mc);
			id = cs.ID;
			mst_character_id = cs.mst_character_id;
			name = cs.name;
			kana = cs.kana;
			rare = cs.rare;
			organization_id = cs.organization_id;
			thought_id = cs.thought_id;
			level = cs.level;
			exp = cs.Exp;
			next_exp = cs.Next_exp;
			hp = cs.hp;
			str = cs.str;
			vit = cs.vit;
			dex = cs.dex;
			pie = cs.pie;
			agi = cs.agi;
			@int = cs.@int;
			luk = cs.luk;
			dead_flg = cs.dead_flg;
			abnormal_condition = cs.abnormal_condition;
			isLock = cs.isLock;
		}

		// マスターだけが持つ項目
		private void SetMaster(mst.mst_Character mc)
		{
			str_growth = mc.str_growth;
			vit_growth = mc.vit_growth;
			dex_growth = mc.dex_growth;
			pie_growth = mc.pie_growth;
			agi_growth = mc.agi_growth;
			int_growth = mc.int_growth;
			luk_growth = mc.luk_growth;
			skill_id = mc.skill_id;
			skill_count_max = mc.skill_count_max;
			asset_bundle_id = mc.asset_bundle_id;
			description = mc.description;
		}

		/// <summary>
		/// ロック状態かどうか
		/// </summary>
		public bool IsLock
		{
			// Only the exact value 1 counts as locked. 0, 2 or -1 all read as unlocked.
			get { return isLock == 1; }
		}

		/// <summary>
		/// 状態異常かどうか
		/// </summary>
		public bool IsAbnormal
		{
			get { return abnormal_condition != "0000000000000000"; }
		}

		/// <summary>
		/// 次のレベルまでの経験値
		/// </summary>
		public string NextExp
		{
			// Remaining experience is next_exp minus exp, formatted with the ToCommaFormat
			// extension. For example, 12000 - 2000 gives 10000 before formatting. It goes negative
			// if exp is above next_exp.
			get { return (next_exp - exp).ToCommaFormat(); }
		}

		public string NameAndLevel
		{
			// For example, name "A" at level 5 gives "A Lv.5".
			get { return name + " Lv." + level; }
		}

		/// <summary>
		/// 習得しているスキルの数
		/// </summary>
		public string SkillCountString
		{
			get
			{
				int count = 0;
				foreach (int skill in skills)
				{
					// Counts the nonzero slots. For example, {12, 0, 7, 0, …} gives "2".
					if (skill != 0) count++;
				}
				return count.ToString();
			}
		}

		/// <summary>
		/// スキルを習得しているか
		/// </summary>
		public bool IsSkillExist(int mst_skill_id)
		{
			// A linear search over all ten slots. Because empty slots hold 0, asking for id 0
			// returns true whenever any slot is empty.
			return System.Array.IndexOf(skills, mst_skill_id) >= 0;
		}

		/// <summary>
		/// 治療費
		/// </summary>
		public int getTreatmentCost()
		{
			// The cost depends only on level and rarity, so two characters with equal level and
			// rare always cost the same.
			return TempleDatabase.GetTreatmentCost(level, rare);
		}

		/// <summary>
		/// 蘇生費
		/// </summary>
		public int getReviveCost()
		{
			return TempleDatabase.GetReviveCost(level, rare);
		}
	}
}
