/*
 * Static helpers that query and change character data in the local SQLite database: character
 * stacks, player units, masters, skills, equipment, parties and levels. Each method formats SQL
 * text, runs it through SqliteManager.ExecuteQuery or ExecuteNonQuery, and turns DataTable rows
 * into model objects, id lists or plain numbers. On failure, each method has its own fallback:
 * some return null, some an empty list or a default object, and some zero. GetIDs and
 * GetMstCharacterData call SqliteManager.Initialize before querying. SkillChange and
 * ChangeEquipment apply update and delete sets from server responses through TrnManager in a fixed
 * order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Data;
using common;

public class CharacterDatabase : object {

	public CharacterDatabase(){

	}

	public static common.Character GetCharacterData(long id) {

		// Callers never get null from this method: a failed query or a missing row both yield a
		// default-constructed Character.
		string sql = string.Format(@"SELECT * FROM trn_character_stack WHERE id={0};", id);
		DataTable dt;
		if(!SqliteManager.ExecuteQuery (sql, out dt)) return new Character();
		if(dt.Rows.Count == 0) return new Character();
		return new Character(dt.Rows[0]);

	}

	/// <summary>
	/// Gets the mst character ID.
	/// </summary>
	/// <returns>The mst character ID.</returns>
	/// <param name="id">キャラクタースタックID</param>
	public static int GetMstCharacterID(int id) {

		string sql = string.Format(@"SELECT mst_character_id FROM trn_character_stack WHERE id = {0};", id);
		DataTable dt;
		// A failed query or an id with no row gives 0.
		if(SqliteManager.ExecuteQuery (sql, out dt) && dt.Rows.Count > 0) {
			return int.Parse(dt.Rows [0] ["mst_character_id"].ToString());
		}
		return 0;

	}

	public static int[] GetIDs() {
		
		// Initializes SqliteManager first. The query has no order by, so the ids come back in
		// whatever order SQLite returns them.
		SqliteManager.Initialize();
		string sql = string.Format(@"SELECT * FROM `trn_character_stack`;
");
		DataTable dt;
		SqliteManager.ExecuteQuery(sql,out dt);
		int count = 0;
		int[] ids = new int[dt.Rows.Count];
		foreach(DataRow dr in dt.Rows) {
			ids[count++] = int.Parse(dr["id"].ToString());
		}

		return ids;

	}

	/// <summary>
	/// Gets all the character.
	/// </summary>
	/// <returns>The characters.</returns>
	public static List<common.Character> GetCharacters() {

		// The inner join keeps only stacks that have a trn_player_unit row, and a stack with
		// several unit rows appears once per row. A failed query gives null; no rows gives an
		// empty list.
		string sql = string.Format(@"select * from trn_character_stack join trn_player_unit on trn_character_stack.id=trn_player_unit.trn_character_stack_id;");
		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql, out dt)) return null;
		List<common.Character> list = new List<common.Character>();
		for(int ii = 0;ii < dt.Rows.Count;ii++){
			list.Add(new Character(dt.Rows[ii]));
		}
		return list;

	}

	public static DataRow GetStatus(long trn_character_id){

		// Returns one raw row with every stack column plus growth, rarity, skill limit, asset
		// bundle and description from the master joined on mst_character_id. It returns null when
		// nothing matches.
		string sql = string.Format(
@"select tcs.*, 
mcs.str_growth, mcs.vit_growth, mcs.dex_growth, mcs.pie_growth, mcs.agi_growth, mcs.int_growth, mcs.luk_growth, mcs.rare, mcs.skill_count_max, mcs.asset_bundle_id as asset_bundle_id, mcs.description
from trn_character_stack tcs
Inner join mst_character mcs on tcs.mst_character_id = mcs.id
where tcs.id = {0};", 
			trn_character_id);

		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql, out dt)) return null;
		if(dt.Rows.Count == 0) return null;
		return dt.Rows[0];

	}

	/// <summary>
	/// 指定したIDのキャラクターデータを削除します。
	/// キャラクターマスターテーブルの削除フラグを立てずに、キャラクタースタックテーブルから直接削除してください。
	/// </summary>
	/// <returns><c>true</c>, if character data was deleted, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	public static bool DeleteCharacterData(int id) {

		// Only the trn_character_stack row is removed; no other table is touched here.
		string sql = string.Format(@"DELETE FROM `trn_character_stack` WHERE `id` = {0};", id);
		return SqliteManager.ExecuteNonQuery(sql);

	}

	public static bool UpdateLockFlag(long trn_character_id, bool bLock){

		// The bool is stored as 1 or 0 in isLock.
		int lockNum = 0;
		if(bLock) lockNum = 1;

		string sql = string.Format(
@"update trn_character_stack set
isLock = {1}
where id = {0}", trn_character_id, lockNum);
		return SqliteManager.ExecuteNonQuery(sql);

	}

	/// <summary>
	/// 出撃中のキャラクターのリストを返します。
	/// </summary>
	/// <returns>The sortie I ds.</returns>
	public static List<long> GetSortieIDs(){

		// Takes parties whose status is above 1, then reads each party's members. A failed first
		// query or no matching party gives an empty list, not null.
		string sql = "select trn_party.id from trn_party where status > 1";
		List<long> listRet = new List<long>();
		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql, out dt)) return listRet;
		if(dt.Rows.Count == 0) return listRet;
		for(int ii = 0;ii < dt.Rows.Count;ii++){

			// The trn_party id is used as the local_party_id of local_party_members. Member ids of
			// 0 are excluded, and a character in two such parties is listed twice.
			int trnPartyID = int.Parse(dt.Rows[ii]["id"].ToString());
			sql = string.Format(
@"select character_stack_id from local_party_members
where local_party_id = {0} and character_stack_id > 0;", trnPartyID);

			DataTable dt2;
			SqliteManager.ExecuteQuery(sql, out dt2);
			for(int jj = 0;jj < dt2.Rows.Count;jj++){
				listRet.Add(int.Parse(dt2.Rows[jj]["character_stack_id"].ToString()));
			}

		}
		return listRet;

	}

	public static common.Character GetMasterCharacter(int mst_character_id){

		// Builds a common.Character from a master row rather than a stack row; a failed query
		// gives null.
		string sql = string.Format(@"select * from mst_character where id = {0}", mst_character_id);
		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql, out dt)) return null;
		return new Character(dt.Rows[0]);

	}

	/// <summary>
	/// 指定したIDのキャラクターマスターを取得します。(キャラクタースタックではありません)
	/// </summary>
	/// <returns>The mst character data.</returns>
	/// <param name="id">キャラクターマスターID</param>
	public static mst.mst_Character GetMstCharacterData(int id) {

		mst.mst_Character character = null;
		// The loop keeps the last matching row, so zero matches returns null and several matches
		// return the last one.
		SqliteManager.Initialize();
		string sql = string.Format(@"SELECT * FROM `mst_character`
WHERE `id` = " + id + @";
");
		DataTable dt;
		SqliteManager.ExecuteQuery(sql,out dt);
		foreach(DataRow dr in dt.Rows) {
			character = new mst.mst_Character(dr);
		}
		return character;

	}

	public static DataTable GetPlayerUnitDataAll(){

		string sql = string.Format(
			@"select * from trn_player_unit;"
		);
		DataTable dtRet;
		// Returns the whole trn_player_unit table, with no filtering or conversion.
		SqliteManager.ExecuteQuery(sql, out dtRet);
		return dtRet;

	}

	public static trn.trn_PlayerUnit GetPlayerUnitData(long id){

		// Looks the unit up by its trn_character_stack_id, not by the unit's own id.
		string sql = string.Format(@"SELECT * FROM `trn_player_unit`
WHERE `trn_character_stack_id` = " + id + @";
");
		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql,out dt) || dt.Rows.Count == 0) return null;
		return new trn.trn_PlayerUnit(dt.Rows[0]);

	}

	/// <summary>
	/// Gets the equipment parameters.
	/// </summary>
	/// <param name="trn_character_id">キャラクタースタックID</param>
	/// <param name="power">ダメージ(例:1～2)</param>
	/// <param name="hit">命中</param>
	/// <param name="attack_count">攻撃回数</param>
	/// <param name="physical_defence">物理防御</param>
	/// <param name="magic_defense">魔法防御</param>
	/// <param name="evasion_rate">回避力</param>
	public static void GetEquipmentParams(long trn_character_id, out string power, out int hit, out int attack_count, out int physical_defence, out int magic_defense, out int evasion_rate){

		// These defaults are what the caller gets for every early return below. For example, a
		// failed unit query leaves power "1～2", hit 0 and attack count 0.
		power = "1～2";
		hit = 0;
		attack_count = 0;
		physical_defence = 0;
		magic_defense = 0;
		evasion_rate = 0;

		string sql = string.Format(@"select * from trn_player_unit where trn_character_stack_id={0};", trn_character_id);
		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql, out dt)) return;
		if(dt.Rows.Count == 0) return;

		trn.trn_PlayerUnit pu = new trn.trn_PlayerUnit(dt.Rows[0]);
		// Equipment slots hold stack ids as strings, with "0" meaning an empty slot; the value is
		// spliced into the SQL directly.
		string weapon = pu.equipment_weapon_1;
		if(weapon != "0") {
		
			sql = string.Format(@"select * from trn_weapon_stack join mst_weapon
  on trn_weapon_stack.mst_weapon_id=mst_weapon.id where trn_weapon_stack.id={0};", weapon);
			DataTable dt2;
			// Returning here also skips the guard and accessory totals and the hit fallback at the
			// end.
			if(!SqliteManager.ExecuteQuery(sql, out dt2)) return;
			if(dt2.Rows.Count == 0) return;
			Weapon w = new Weapon(dt2.Rows[0]);
			power = w.Power;
			hit = w.hit;
			attack_count = w.attack_count;

		}

		// Collects each filled armor slot and queries them together with an OR chain. For example,
		// helmet 12 and armor 30 give where trn_guard_stack.id=12 or trn_guard_stack.id=30; and a
		// stack id listed in two slots matches its row only once.
		List<string> guardIDsTemp = new List<string>();
		if(pu.equipment_helmet != "0") {
			guardIDsTemp.Add(pu.equipment_helmet);
		}
		if(pu.equipment_armor != "0") {
			guardIDsTemp.Add(pu.equipment_armor);
		}
		if(pu.equipment_gloves != "0") {
			guardIDsTemp.Add(pu.equipment_gloves);
		}
		if(pu.equipment_shield != "0") {
			guardIDsTemp.Add(pu.equipment_shield);
		}
		if(pu.equipment_mantle != "0") {
			guardIDsTemp.Add(pu.equipment_mantle);
		}
		if(pu.equipment_foot != "0") {
			guardIDsTemp.Add(pu.equipment_foot);
		}
		if(guardIDsTemp.Count > 0) {
			sql = string.Format(@"select * from trn_guard_stack join mst_guard
  on trn_guard_stack.mst_guard_id=mst_guard.id where ");
			for(int ii = 0;ii < guardIDsTemp.Count;ii++) {
				sql += "trn_guard_stack.id=" + guardIDsTemp[ii];
				if(ii == guardIDsTemp.Count - 1) {
					sql += ";";
				} else {
					sql += " or ";
				}
			}
			DataTable dt2;
			if(!SqliteManager.ExecuteQuery(sql, out dt2)) return;
			if(dt2.Rows.Count == 0) return;
			// Defence, magic defence and evasion are summed over every returned guard row.
			for(int ii = 0;ii < dt2.Rows.Count;ii++) {
				Guard g = new Guard (dt2.Rows [ii]);
				physical_defence += g.physical_defense;
				magic_defense += g.magic_defense;
				evasion_rate += g.evasion_rate;
			}

		}

		// Accessory rows are read through Guard as well, so they add to the same three totals as
		// the armor.
		List<string> accessoryIDsTemp = new List<string>();
		if(pu.equipment_accessories_1 != "0") {
			accessoryIDsTemp.Add(pu.equipment_accessories_1);
		}
		if(pu.equipment_accessories_2 != "0") {
			accessoryIDsTemp.Add(pu.equipment_accessories_2);
		}
		if(accessoryIDsTemp.Count > 0) {
			sql = string.Format(@"select * from trn_accessory_stack join mst_accessory
  on trn_accessory_stack.mst_accessory_id=mst_accessory.id where ");
			for(int ii = 0;ii < accessoryIDsTemp.Count;ii++) {
				sql += "trn_accessory_stack.id=" + accessoryIDsTemp[ii];
				if(ii == accessoryIDsTemp.Count - 1) {
					sql += ";";
				} else {
					sql += " or ";
				}
			}
			DataTable dt2;
			if(!SqliteManager.ExecuteQuery(sql, out dt2)) return;
			// When accessories are equipped but no rows come back, the method returns before the
			// hit fallback.
			if(dt2.Rows.Count == 0) return;
			for(int ii = 0;ii < dt2.Rows.Count;ii++) {
				Guard g = new Guard (dt2.Rows [ii]);
				physical_defence += g.physical_defense;
				magic_defense += g.magic_defense;
				evasion_rate += g.evasion_rate;
			}

		}

		// When no weapon was equipped, or the weapon had zero hit and zero attack count, the unit
		// gets 100 hit and one attack.
		if(hit == 0 && attack_count == 0){
			hit = 100;
			attack_count = 1;

		}

	}

	/// <summary>
	/// スキルに関するデータを取得する
	/// </summary>
	/// <returns>スキルに関するデータ</returns>
	/// <param name="mst_class_skill_id">Mst class skill ID.</param>
	public static mst.mst_ClassSkill getMstClassSkillData(int mst_class_skill_id){

		// The limit and the break both take only the first row; a failed query or no row gives
		// null.
		string sql = string.Format(@"
select * from mst_class_skill
where id = {0}
order by id desc limit 1;", mst_class_skill_id);
		DataTable dt;
		mst.mst_ClassSkill skill = null;
		if(SqliteManager.ExecuteQuery(sql, out dt)){
			foreach(DataRow dr in dt.Rows){
				skill = new mst.mst_ClassSkill(dr);
				break;
			}
		}
		return skill;

	}

	/// <summary>
	/// キャラクターの持つスキル一覧を取得する
	/// </summary>
	/// <returns>スキル一覧リスト</returns>
	/// <param name="trn_character_stack_id">Trn character ID.</param>
	public static common.ClassSkill[] GetClassSkills(long trn_character_stack_id){

		string sql = string.Format(@"select * from trn_player_unit where trn_character_stack_id={0};", trn_character_stack_id);
		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql, out dt)) return null;
		if(dt.Rows.Count == 0) return null;

		// A unit has ten fixed slots, skill_1 to skill_10, and slot ii is stored at index ii. An
		// empty slot, or a skill with no master row, stays null in the array.
		ClassSkill[] sklist = new ClassSkill[10];

		for(int ii = 0; ii < 10 ; ii++){

			string skillID = dt.Rows[0]["skill_" + (ii + 1)].ToString();
			if(string.IsNullOrEmpty(skillID)) continue;

			// Tries the composite-skill join first. If no composite row exists, the fallback query
			// selects the plain skill with zeroed id, base_skill_id, material_skill_id and
			// result_skill_id columns so that ClassSkill gets those columns too.
			sql = string.Format(@"select * from mst_class_skill join mst_composite_skill
  on mst_class_skill.id=mst_composite_skill.base_skill_id where mst_class_skill.id={0};", skillID);
			DataTable dt2;
			if(!SqliteManager.ExecuteQuery(sql, out dt2)) continue;
			if(dt2.Rows.Count == 0) {
				sql = string.Format(@"select 0 as id, 0 as base_skill_id, 0 as material_skill_id, 0 as result_skill_id, mst_class_skill.*
  from mst_class_skill where mst_class_skill.id={0};", skillID);
				if(!SqliteManager.ExecuteQuery(sql, out dt2)) continue;
				if(dt2.Rows.Count == 0) continue;
			}
			sklist[ii] = new ClassSkill(dt2.Rows[0]);

		}

		return sklist;

	}

	public static ClassSkill[] GetClassSkills(Character c){

		// The array has one slot per comma-separated piece, and empty pieces stay null. For
		// example, "3,,7" gives a length of 3 with index 1 null.
		string[] skills = c.skill_id.Split(',');

		ClassSkill[] sklist = new ClassSkill[skills.Length];

		for(int ii = 0; ii < skills.Length ; ii++){

			string skillID = skills [ii];
			if(string.IsNullOrEmpty(skillID)) continue;

			string sql = string.Format(@"select * from mst_class_skill join mst_composite_skill
  on mst_class_skill.id=mst_composite_skill.base_skill_id where mst_class_skill.id={0};", skillID);
			DataTable dt2;
			if(!SqliteManager.ExecuteQuery(sql, out dt2)) continue;
			if(dt2.Rows.Count == 0) {
				sql = string.Format(@"select 0 as id, 0 as base_skill_id, 0 as material_skill_id, 0 as result_skill_id, mst_class_skill.*
  from mst_class_skill where mst_class_skill.id={0};", skillID);
				if(!SqliteManager.ExecuteQuery(sql, out dt2)) continue;
				if(dt2.Rows.Count == 0) continue;
			}
			sklist[ii] = new ClassSkill(dt2.Rows[0]);

		}

		return sklist;

	}

	/// <summary>
	/// 冒険中キャラクターに紐ずくクラススキルを返す
	/// </summary>
	/// <returns>The class skill.</returns>
	/// <param name="trn_character_id">冒険中キャラクターID</param>
	public static common.ClassSkill GetClassSkill(int trn_character_id) {
		// Always returns null.
		return null;
	}

	/// <summary>
	/// マスターキャラクターのリストを返す
	/// </summary>
	/// <returns>マスターキャラクターのリスト</returns>
	public static List< mst.mst_Character > GetMstCharacters() {

		string sql = string.Format (@"select * from mst_character;");
		List< mst.mst_Character > cs = new List<mst.mst_Character>();
		DataTable dt;
		// A failed query gives an empty list, not null.
		if (SqliteManager.ExecuteQuery (sql, out dt)) {
			foreach (DataRow dr in dt.Rows) {
				mst.mst_Character c = new mst.mst_Character(dr);
				cs.Add (c);
			}
		}
		return cs;

	}

	/// <summary>
	/// Gets the count of the character stack.
	/// </summary>
	/// <returns>The stack count.</returns>
	public static int GetStackCount(){

		string sql = "select count(*) from trn_character_stack";
		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql, out dt)) return 0;
		// The count is read from the column named count(*), which is the column name SQLite gives
		// the unaliased expression.
		return int.Parse(dt.Rows[0]["count(*)"].ToString());

	}

	public static int[] GetValidCharacters(){
		
		string sql = "select id from mst_character";
		DataTable dt;
		// A failed query gives null; an empty table gives a zero-length array.
		if(!SqliteManager.ExecuteQuery(sql, out dt)) return null;
		int[] ret = new int[dt.Rows.Count];
		for(int ii = 0;ii < dt.Rows.Count;ii++){
			ret[ii] = int.Parse(dt.Rows[ii]["id"].ToString());
		}
		return ret;

	}

	/// <summary>
	/// Gets the characters.
	/// </summary>
	/// <returns>The characters.</returns>
	/// <param name="sortName">Sort name.</param>
	public static List<long> GetCharacters(string sortName){

		// Labels that match no case fall through to the default: ordered by id, descending.
		string itemName = "id";
		string desc = "desc";
		switch(sortName){
		case "部隊":

			// 部隊に入っている人を取得
			string selectIDs = "select character_stack_id from local_party_members where character_stack_id>0 order by id asc;";
			DataTable dtSelectIDs;
			if(!SqliteManager.ExecuteQuery(selectIDs, out dtSelectIDs)) return null;
			List<long> listSelectIDs = new List<long>();
			for(int ii = 0;ii < dtSelectIDs.Rows.Count;ii++){
				listSelectIDs.Add(long.Parse(dtSelectIDs.Rows[ii]["character_stack_id"].ToString()));
			}

			// ソートした全員のリストを取得
			string allCharacters = string.Format(@"select id from trn_character_stack order by rare desc, mst_character_id asc;");
			DataTable dtAllCharacters;
			if(!SqliteManager.ExecuteQuery(allCharacters, out dtAllCharacters)) return null;
			List<long> listAllCharacters = new List<long>();
			for(int ii = 0;ii < dtAllCharacters.Rows.Count;ii++){
				listAllCharacters.Add(long.Parse(dtAllCharacters.Rows[ii]["id"].ToString()));
			}

			// 部隊選択済のIDを引く
			for(int ii = 0;ii < listSelectIDs.Count;ii++){
				// Remove drops only the first occurrence, so each member id is removed from the
				// full list once.
				listAllCharacters.Remove(listSelectIDs[ii]);
			}

			// 選択済のIDの後ろに残りのリストを加える
			listSelectIDs.AddRange(listAllCharacters);

			return listSelectIDs;

		case "レア":
			// Each label maps to a trn_character_stack column, and the sort is always descending.
			itemName = "rare";
			break;
		case "レベル":
			itemName = "level";
			break;
		case "入手":
			itemName = "id";
			break;
		case "体力":
			itemName = "hp";
			break;
		case "撃剣":
			itemName = "str";
			break;
		case "防御":
			itemName = "vit";
			break;
		case "銃術":
			itemName = "dex";
			break;
		case "医術":
			itemName = "pie";
			break;
		case "俊敏":
			itemName = "agi";
			break;
		case "学識":
			itemName = "int";
			break;
		case "命運":
			itemName = "luk";
			break;
		case "スキル":

			// Counts the non-zero skill columns for each unit; a NULL slot compares as unknown and
			// counts 0. Only characters with a trn_player_unit row appear, ordered by count and
			// then mst_character_id.
			string skillCount = @"select *, 
(
(case when skill_1 != 0 then 1 else 0 end)+
(case when skill_2 != 0 then 1 else 0 end)+
(case when skill_3 != 0 then 1 else 0 end)+
(case when skill_4 != 0 then 1 else 0 end)+
(case when skill_5 != 0 then 1 else 0 end)+
(case when skill_6 != 0 then 1 else 0 end)+
(case when skill_7 != 0 then 1 else 0 end)+
(case when skill_8 != 0 then 1 else 0 end)+
(case when skill_9 != 0 then 1 else 0 end)+
(case when skill_10 != 0 then 1 else 0 end)
) as skill_count
from trn_player_unit join trn_character_stack on trn_player_unit.trn_character_stack_id=trn_character_stack.id 
order by skill_count desc, mst_character_id asc;";

			DataTable dtSkillCount;
			if(!SqliteManager.ExecuteQuery(skillCount, out dtSkillCount)) return null;
			long[] skCounts = new long[dtSkillCount.Rows.Count];
			for(int ii = 0;ii < dtSkillCount.Rows.Count;ii++){
				skCounts[ii] = int.Parse(dtSkillCount.Rows[ii]["id"].ToString());
			}
			return new List<long>(skCounts);

		}

		// itemName is placed in the SQL unquoted and is only ever one of the column names set
		// above. Ties are broken by mst_character_id ascending.
		string sql = string.Format(@"select id from trn_character_stack order by {0} {1}, mst_character_id asc;", itemName, desc);
		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql, out dt)) return null;
		long[] ret = new long[dt.Rows.Count];
		for(int ii = 0;ii < dt.Rows.Count;ii++){
			ret[ii] = int.Parse(dt.Rows[ii]["id"].ToString());
		}
		return new List<long>(ret);

	}

	public static mst.mst_Organization GetMstOrganization(int id){

		string sql = string.Format(@"select * from mst_organization where id = {0};", id);
		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql, out dt)) return null;
		// A failed query gives null.
		return new mst.mst_Organization(dt.Rows[0]);

	}

	public static mst.mst_Thought GetMstThought(int id){

		string sql = string.Format(@"select * from mst_thought where id = {0};", id);
		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql, out dt)) return null;
		// A failed query gives null.
		return new mst.mst_Thought(dt.Rows[0]);

	}

	/// <summary>
	/// キャラクターブック一覧を取得する
	/// 取得したデータ一覧はIDのソートがかかっているので注意
	/// </summary>
	/// <returns>キャラクターブックリスト</returns>
	public static List< CharacterBook > GetCharacterBookList() {

		List< CharacterBook > ret = new List<CharacterBook>();
		// The left join keeps every master character; display is the matching trn_character_book
		// id, or 0 when there is no book row.
		string sql = @"
select
	m.id, m.name, ifnull(t.id, 0) as display
from
	mst_character as m
left outer join
	trn_character_book as t
on
	m.id = t.id
order by
	m.id asc";

		DataTable dt;
		if (SqliteManager.ExecuteQuery (sql, out dt)) {
			foreach (DataRow dr in dt.Rows) {
				CharacterBook cb = new CharacterBook (dr);
				ret.Add (cb);
			}
		}

		return ret;

	}

	/// <summary>
	/// Gets the current exp.
	/// </summary>
	/// <returns>The current exp.</returns>
	/// <param name="characters">Characters.</param>
	public static Dictionary< int, int > GetCurrentExp(trn.trn_CharacterStack[] characters) {

		// Builds one OR term per character level. For example, levels 3, 5 and 3 give level=3 or
		// level=5 or level=3; which returns the rows for levels 3 and 5.
		string sql = @"select level, exp from mst_level where ";
		for (int ii = 0; ii < characters.Length; ii++) {
			sql += "level=" + characters [ii].level;
			if (ii < characters.Length - 1) {
				sql += " or ";
			} else {
				sql += ";";
			}
		}

		DataTable dt;
		if (!SqliteManager.ExecuteQuery (sql, out dt))
			return null;
		if (dt.Rows.Count == 0)
			return null;
		Dictionary<int,int> ret = new Dictionary<int, int> ();
		for (int ii = 0;ii < dt.Rows.Count;ii++) {
			int lv = int.Parse (dt.Rows [ii] ["level"].ToString ());
			int exp = int.Parse (dt.Rows [ii] ["exp"].ToString ());
			// Keys are levels, so characters that share a level share an entry, and a repeated
			// level row is skipped.
			if (ret.ContainsKey (lv))
				continue;
			ret.Add (lv, exp);
		}

		return ret;

	}

	public static bool GetFarewellGameCoin(List<long> selectIDs, out int price){

		price = 0;
		// An empty selection succeeds with price 0 and runs no query.
		if (selectIDs.Count == 0)
			return true;

		string sql = @"select sum(mst_character.sale_amount) as price from mst_character
  join trn_character_stack on mst_character.id=trn_character_stack.mst_character_id where ";

		// The sale amounts of the master characters behind the selected stacks are summed. A stack
		// id selected twice still matches its row once, so it is counted once.
		for(int ii = 0;ii < selectIDs.Count;ii++){
			sql += "trn_character_stack.id=" + selectIDs[ii];
			if(ii < selectIDs.Count - 1){
				sql += " or ";
			} else {
				sql += ";";
			}
		}

		DataTable dt;
		if (!SqliteManager.ExecuteQuery (sql, out dt))
			return false;
		if(dt.Rows.Count == 0)
			return false;
		price = int.Parse (dt.Rows [0] ["price"].ToString ());

		return true;

	}

	/// <summary>
	/// Updates the skill database.
	/// </summary>
	/// <returns><c>true</c>, if skill database was updated, <c>false</c> otherwise.</returns>
	/// <param name="rsp">Rsp.</param>
	public static bool SkillChange(response.response_SoulLearn rsp){

		// Applies the stack updates, then the stack deletes, then the unit updates, then the unit
		// deletes, and stops at the first failure. Steps already applied are not undone here.
		if(!TrnManager.Update<trn.trn_CharacterStack>(rsp.trn_character_stack.update)) return false;
		if(!TrnManager.Delete<trn.trn_CharacterStack>(rsp.trn_character_stack.delete)) return false;
		if(!TrnManager.Update<trn.trn_PlayerUnit>(rsp.trn_player_unit.update)) return false;
		if(!TrnManager.Delete<trn.trn_PlayerUnit>(rsp.trn_player_unit.delete)) return false;
		return true;

	}

	/// <summary>
	/// Determines whether this instance is need temple the specified need_treatment need_revive.
	/// </summary>
	/// <returns><c>true</c> if this instance is need temple the specified need_treatment need_revive; otherwise, <c>false</c>.</returns>
	/// <param name="need_treatment">Need treatment.</param>
	/// <param name="need_revive">Need revive.</param>
	public static bool IsNeedTemple(out int need_treatment, out int need_revive){

		need_treatment = 0;
		need_revive = 0;
		// need_treatment counts stacks with dead_flg of 1 or 2, or with any abnormal_condition
		// other than the all-zero string. need_revive counts stacks with dead_flg of 3, and a
		// stack can count in both.
		string sql = @"select
  (select count(*) from trn_character_stack where (dead_flg>0 and dead_flg<3) or abnormal_condition!='0000000000000000') as need_treatment,
  (select count(*) from trn_character_stack where dead_flg=3) as need_revive;";
		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql, out dt)) return false;
		need_treatment = int.Parse(dt.Rows[0]["need_treatment"].ToString());
		need_revive = int.Parse(dt.Rows[0]["need_revive"].ToString());
		// Returns true when either count is above zero, after both out values are filled.
		return need_treatment > 0 || need_revive > 0;

	}

	/// <summary>
	/// Equipments changed.
	/// </summary>
	/// <returns><c>true</c>, if changed equipments was equipped, <c>false</c> otherwise.</returns>
	public static bool ChangeEquipment(response.response_ChangeEquipment rsp){

		// The single player unit update is wrapped in an array for TrnManager.Update. The weapon,
		// guard and accessory stack updates follow in that order, stopping at the first failure.
		if(!TrnManager.Update(new trn.trn_PlayerUnit[]{rsp.trn_player_unit.update})) return false;
		if(!TrnManager.Update(rsp.trn_weapon_stack.update)) return false;
		if(!TrnManager.Update(rsp.trn_guard_stack.update)) return false;
		if(!TrnManager.Update(rsp.trn_accessory_stack.update)) return false;
		return true;

	}

}
