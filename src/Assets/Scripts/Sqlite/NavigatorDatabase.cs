/*
 * Reads and writes the SQLite tables behind the navigator character: which party member leads,
 * which lines that character can say, which lines have been heard, and many yes/no checks on the
 * leader's skills, equipment, level and state, plus the player's birthday. Each method builds a
 * SQL string, runs it through SqliteManager, and most turn a failed query or an empty result into
 * a neutral value such as 0, null, -1, false or an empty array. Every leader query reads the
 * local_party_members slot with position 0, and the equipment checks call GetPartyLeaderID first
 * to get that leader's stack id.
 */
using UnityEngine;
using System.Data;
using System.Collections.Generic;
using System;

public class NavigatorDatabase {
    /// <summary>
    /// Returns the trn_character_stack id in slot 0 of the given party, or 0 when the query fails
    /// or that slot joins no stack; IsNaviEquipment and IsNaviNotEquipmentOtherEquipment build
    /// their queries from this value.
    /// </summary>
    public static long GetPartyLeaderID(long trn_party_id) {
		string query = string.Format(
			@"select trn_character_stack.id as id from
 local_party_members join trn_character_stack on
 local_party_members.character_stack_id=trn_character_stack.id
 where local_party_members.local_party_id={0} and local_party_members.position=0;",
			trn_party_id
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return 0;
		}
		if (dataTable.Rows.Count == 0) {
			return 0;
		}
		return long.Parse(dataTable.Rows[0]["id"].ToString());
	}

	/// <summary>
	/// Loads the mst_character master row of the party's slot-0 member by joining the slot to its
	/// stack and the stack to the master table; null when nothing matches.
	/// </summary>
	public static mst.mst_Character GetPartyLeader(long trn_party_id) {
		string query = string.Format(
			@"select mst_character.* from
 (select trn_character_stack.mst_character_id from
 local_party_members join trn_character_stack on
 local_party_members.character_stack_id = trn_character_stack.id
 where local_party_members.local_party_id={0} and local_party_members.position=0) as tb1
 join mst_character on tb1.mst_character_id=mst_character.id;",
			trn_party_id
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return null;
		}
		if (dataTable.Rows.Count == 0) {
			return null;
		}
		return new mst.mst_Character(dataTable.Rows[0]);
	}

	/// <summary>
	/// Picks one leader at random across all parties: slot-0 rows with a stack id above 0 are
	/// joined to their master characters, "order by random()" shuffles them, and row 0 is taken.
	/// </summary>
	public static mst.mst_Character GetRandomPartyLeader() {
		string query = string.Format(
			@"select mst_character.* from 
(select trn_character_stack.mst_character_id from local_party_members 
join trn_character_stack on local_party_members.character_stack_id=trn_character_stack.id 
where local_party_members.position=0 and local_party_members.character_stack_id>0) as tb1 
join mst_character on tb1.mst_character_id = mst_character.id
order by random();"
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return null;
		}
		if (dataTable.Rows.Count == 0) {
			return null;
		}
		return new mst.mst_Character(dataTable.Rows[0]);
	}

	/// <summary>
	/// Returns the mst_navigator row with the given id as a master navigator record.
	/// </summary>
	public static mst.mst_Navigator GetMstNavigator(int mst_navigator_id) {
		string query = string.Format(
			@"select * from mst_navigator where id={0}",
			mst_navigator_id
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return null;
		}
		return new mst.mst_Navigator(dataTable.Rows[0]);
	}

	/// <summary>
	/// Returns every line for this navigator and place whose words_type is 0 or equals the game's
	/// current NavigatorWordsType, so type-0 lines apply in every mode. Rows come highest priority
	/// first, so index 0 is the top choice; an empty array means no lines, null means the query
	/// failed.
	/// </summary>
	public static mst.mst_NavigatorWords[] GetNavigatorWords(int mst_navigator_id, def.NavigatorPlace navigatorPlace) {
		string query = string.Format(
			@"select * from mst_navigator_words
  where mst_navigator_id={0} and place={1} and (words_type=0 or words_type={2})
  order by priority desc;",
			mst_navigator_id,
			(int) navigatorPlace,
			GameManager.instance.NavigatorWordsType
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return null;
		}

		mst.mst_NavigatorWords[] mst_navigator_words = new mst.mst_NavigatorWords[dataTable.Rows.Count];
		for (int row = 0; row < dataTable.Rows.Count; ++row) {
			mst_navigator_words[row] = new mst.mst_NavigatorWords(dataTable.Rows[row]);
		}
		return mst_navigator_words;
	}

	/// <summary>
	/// Lists the talk records stored for one character, the rows that Talk inserts and counts up.
	/// </summary>
	public static local.local_navigator_talk[] GetNavigatorTalk(int mst_navigator_id) {
		string query = string.Format(
			@"select * from local_navigator_talk where character_id={0};",
			mst_navigator_id
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return null;
		}

		local.local_navigator_talk[] navigator_talk = new local.local_navigator_talk[dataTable.Rows.Count];
		for (int row = 0; row < dataTable.Rows.Count; ++row) {
			navigator_talk[row] = new local.local_navigator_talk(dataTable.Rows[row]);
		}
		return navigator_talk;
	}

	/// <summary>
	/// Wipes both local navigator tables: the leader choices written by ChangePartyLeader and the
	/// counters written by Talk.
	/// </summary>
	public static void Clear() {
		string query = @"delete from local_navigator_party;";
		SqliteManager.ExecuteNonQuery(query);

		query = @"delete from local_navigator_talk";
		SqliteManager.ExecuteNonQuery(query);
	}

	/// <summary>
	/// Like GetNavigatorWords but keeps only rows with content=1 and returns just their text, in no
	/// set order.
	/// </summary>
	public static List<string> GetNavigatorRandomWords(int mst_navigator_id, def.NavigatorPlace navigatorPlace) {
		string query = string.Format(
			@"select words from mst_navigator_words 
where mst_navigator_id={0} and place={1} and content=1 and (words_type=0 or words_type={2});",
			mst_navigator_id,
			(int) navigatorPlace,
			GameManager.instance.NavigatorWordsType
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return null;
		}

		List<string> words = new List<string>();
		for (int row = 0; row < dataTable.Rows.Count; ++row) {
			words.Add(dataTable.Rows[row]["words"].ToString());
		}
		return words;
	}

 	/// <summary>
 	/// Records mst_character_id as the chosen navigator for a party. The party's index is its
 	/// zero-based rank by id, counted as the number of trn_party rows with a smaller id: for ids 3,
 	/// 7 and 9, id 9 gets 2.
 	/// </summary>
 	public static bool ChangePartyLeader(int mst_character_id, long trn_party_id) {
		// `trn_party_id` から、`party_index` を `trn_party` テーブルから探す
		int party_index = -1;
		string query = string.Format(
			@"select *, (select count(*)
from trn_party as q1
where q2.id > q1.id ) as partyIndex
from trn_party as q2
where q2.id = {0}",
			trn_party_id
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return false;
		}
		party_index = int.Parse(dataTable.Rows[0]["partyIndex"].ToString());

		// ナビキャラを変更したことを記録する
		query = string.Format(
			@"replace into local_navigator_party (mst_character_id, party_index, priority) 
values ({0}, {1}, 99999999)",
 			mst_character_id,
 			party_index
		);

		// REPLACE lets SQLite drop any existing row that clashes on a unique constraint before
		// inserting, and the priority 99999999 is written on every call.
		return SqliteManager.ExecuteNonQuery(query);
	}

	/// <summary>
	/// Counts how often talk record id was used for a character: the first call inserts
	/// recorder_count 1 and each later call adds 1, so three calls leave 3. The lookup runs first
	/// because the insert and the update are separate statements.
	/// </summary>
	public static bool Talk(int id, int character_id) {
		string query = string.Format(
			@"select id from local_navigator_talk where id={0} and character_id={1};",
			id,
			character_id
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return false;
		}

		if (dataTable.Rows.Count == 0) {
			query = string.Format(
				@"insert into local_navigator_talk(id, character_id, recorder_count) values({0}, {1}, 1);",
				id,
				character_id
			);
		} else {
			query = string.Format(
				@"update local_navigator_talk set recorder_count=recorder_count+1 where id={0} and character_id={1};",
				id,
				character_id
			);
		}
		return SqliteManager.ExecuteNonQuery(query);
	}

	/// <summary>
	/// Returns the zero-based indexes of parties whose status is 3. The rank is counted over all
	/// parties before the status filter, so it matches the indexes used elsewhere: with ids 3, 7
	/// and 9 where only 9 has status 3, the result is {2}. A failed query gives an empty array.
	/// </summary>
	public static int[] GetReturnPartyIndexes() {
		string query = @"select q3.partyIndex as party_index from
(select *, (select count(*) from trn_party as q1
where q2.id > q1.id ) as partyIndex
from trn_party as q2 where status = 3
) as q3;";

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return new int[] {};
		}

		int[] indexes = new int[dataTable.Rows.Count];
		for (int row = 0; row < dataTable.Rows.Count; ++row) {
			indexes[row] = int.Parse(dataTable.Rows[row]["party_index"].ToString());
		}
		return indexes;
	}

	/// <summary>
	/// Returns the smallest party_index holding any member with a nonzero dead_flg or an
	/// abnormal_condition other than the zero string, or -1 when there is none.
	/// </summary>
	public static int GetAbnormalPartyIndex() {
		string query = @"select local_party_members.party_index, trn_character_stack.*
from local_party_members join trn_character_stack
on local_party_members.character_stack_id = trn_character_stack.id
where abnormal_condition != '0000000000000000' or dead_flg > 0
order by party_index asc;";

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return -1;
		}
		if (dataTable.Rows.Count == 0) {
			return -1;
		}
		return int.Parse(dataTable.Rows[0]["party_index"].ToString());
	}

	/// <summary>
	/// Loads the master ids of every member of the party and scans them; empty slots join no stack
	/// and so are never matched.
	/// </summary>
	public static bool IsPartyMember(long trn_party_id, int mst_character_id) {
		string query = string.Format(
			@"select trn_character_stack.mst_character_id from 
(select * from local_party_members where local_party_id={0}) as tb1 
join trn_character_stack on tb1.character_stack_id=trn_character_stack.id;",
			trn_party_id
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return false;
		}

		for (int row = 0; row < dataTable.Rows.Count; ++row) {
			if (int.Parse(dataTable.Rows[row]["mst_character_id"].ToString()) == mst_character_id) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True only when the character is not in this party yet owns at least one stack. Because
	/// IsNotCharacterStack returns false on a failed query, such a failure counts here as owning a
	/// stack.
	/// </summary>
	public static bool IsNotPartyMemberCharacterStack(long trn_party_id, int mst_character_id) {
		if (IsPartyMember(trn_party_id, mst_character_id)) {
			return false;
		}
		if (IsNotCharacterStack(mst_character_id)) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// True when no trn_character_stack row has this master id; false when the query fails.
	/// </summary>
	public static bool IsNotCharacterStack(int mst_character_id) {
		string query = string.Format(
			@"select mst_character_id from trn_character_stack where mst_character_id={0};",
			mst_character_id
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return false;
		}

		return dataTable.Rows.Count == 0;
	}

	/// <summary>
	/// True when talk record id is stored for this character.
	/// </summary>
	public static bool IsWordsMe(int id, int mst_character_id) {
		string query = string.Format(
			@"select id from local_navigator_talk where id={0} and character_id={1};",
			id,
			mst_character_id
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return false;
		}

		return dataTable.Rows.Count > 0;
	}

	/// <summary>
	/// True when talk record id is stored for any character other than this one.
	/// </summary>
	public static bool IsWordsOther(int id, int mst_character_id) {
		string query = string.Format(
			@"select id from local_navigator_talk where id={0} and character_id!={1};",
			id,
			mst_character_id
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return false;
		}

		return dataTable.Rows.Count > 0;
	}

	/// <summary>
	/// Loads the slot-0 member's trn_player_unit row and lets common.Character decide whether that
	/// unit holds the skill.
	/// </summary>
	public static bool IsNaviSkill(long trn_party_id, int mst_skill_id) {
		string query = string.Format(
			@"select trn_player_unit.* from trn_player_unit join
(select * from local_party_members where local_party_id={0} and position=0) as tb1 
on trn_player_unit.trn_character_stack_id=tb1.character_stack_id;",
			trn_party_id
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return false;
		}

		if (dataTable.Rows.Count == 0) {
			return false;
		}

		common.Character character = new common.Character(dataTable.Rows[0]);
		return character.IsSkillExist(mst_skill_id);
	}

	/// <summary>
	/// Checks whether the party leader carries the given equipment. The id range picks the table:
	/// below 20000 weapons, below 30000 guards, below 40000 accessories, and anything higher gives
	/// false; 25000, for example, is looked up among guards.
	/// </summary>
	public static bool IsNaviEquipment(long trn_party_id, int mst_equipment_id) {
		long leader_id = GetPartyLeaderID(trn_party_id);
		string query;
		DataTable dataTable;

		if (mst_equipment_id < 20000) {
			query = string.Format(
				@"select mst_weapon_id from trn_weapon_stack where trn_character_stack_id={0};",
				leader_id
			);
			if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
				return false;
			}
			if (dataTable.Rows.Count == 0) {
				return false;
			}

			// Only the first weapon row is compared, while the guard and accessory branches below
			// scan every row.
			return int.Parse(dataTable.Rows[0]["mst_weapon_id"].ToString()) == mst_equipment_id;
		}

		if (mst_equipment_id < 30000) {
			query = string.Format(
				@"select mst_guard_id from trn_guard_stack where trn_character_stack_id={0};",
				leader_id
			);
			if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
				return false;
			}
			if (dataTable.Rows.Count == 0) {
				return false;
			}

			for (int row = 0; row < dataTable.Rows.Count; ++row) {
				if (int.Parse(dataTable.Rows[row]["mst_guard_id"].ToString()) == mst_equipment_id) {
					return true;
				}
			}
			return false;
		}

		if (mst_equipment_id < 40000) {
			query = string.Format(
				@"select mst_accessory_id from trn_accessory_stack where trn_character_stack_id={0};",
				leader_id
			);
			if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
				return false;
			}
			if (dataTable.Rows.Count == 0) {
				return false;
			}

			for (int row = 0; row < dataTable.Rows.Count; ++row) {
				if (int.Parse(dataTable.Rows[row]["mst_accessory_id"].ToString()) == mst_equipment_id) {
					return true;
				}
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// True when any stack of this equipment exists at all, held or not, using the same id ranges
	/// as IsNaviEquipment.
	/// </summary>
	public static bool IsEquipmentStack(int mst_equipment_id) {
		string query = string.Empty;

		if (mst_equipment_id < 20000) {
			query = string.Format(
				@"select mst_weapon_id from trn_weapon_stack where mst_weapon_id={0};",
				mst_equipment_id
			);
		} else if (mst_equipment_id < 30000) {
			query = string.Format(
				@"select mst_guard_id from trn_guard_stack where mst_guard_id={0};",
				mst_equipment_id
			);
		} else if (mst_equipment_id < 40000) {
			query = string.Format(
				@"select mst_accessory_id from trn_accessory_stack where mst_accessory_id={0};",
				mst_equipment_id
			);
		}

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return false;
		}

		return dataTable.Rows.Count > 0;
	}

	/// <summary>
	/// True when the player owns the equipment but the leader is not carrying it.
	/// </summary>
	public static bool IsNaviNotEquipmentButStack(long trn_party_id, int mst_equipment_id) {
		return IsEquipmentStack(mst_equipment_id) && !IsNaviEquipment(trn_party_id, mst_equipment_id);
	}

	/// <summary>
	/// True when a character other than the leader, with a stack id above 0, carries this
	/// equipment; the id ranges match IsNaviEquipment.
	/// </summary>
	public static bool IsNaviNotEquipmentOtherEquipment(int mst_equipment_id, long trn_party_id) {
		long leader_id = GetPartyLeaderID(trn_party_id);
		string query = string.Empty;

		if (mst_equipment_id < 20000) {
			query = string.Format(
				@"select * from trn_weapon_stack
  where mst_weapon_id={0} and trn_character_stack_id>0 and trn_character_stack_id!={1};",
  				mst_equipment_id,
  				leader_id
			);
		} else if (mst_equipment_id < 30000) {
			query = string.Format(
				@"select * from trn_guard_stack
  where mst_guard_id={0} and trn_character_stack_id>0 and trn_character_stack_id!={1};",
  				mst_equipment_id,
  				leader_id
			);
		} else if (mst_equipment_id < 40000) {
			query = string.Format(
				@"select * from trn_accessory_stack
  where mst_accessory_id={0} and trn_character_stack_id>0 and trn_character_stack_id!={1};",
  				mst_equipment_id,
  				leader_id
			);
		}

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return false;
		}

		return dataTable.Rows.Count > 0;
	}

	/// <summary>
	/// Compares the leader's dead_flg with the given value exactly; false when the party has no
	/// leader.
	/// </summary>
	public static bool IsLeaderDeadFlg(long trn_party_id, int dead_flg) {
		string query = string.Format(
			@"select trn_character_stack.* from
(select * from local_party_members where local_party_id={0} and position=0) as tb1
join trn_character_stack on tb1.character_stack_id=trn_character_stack.id;",
			trn_party_id
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return false;
		}

		if (dataTable.Rows.Count == 0) {
			return false;
		}

		common.Character character = new common.Character(dataTable.Rows[0]);
		return character.dead_flg == dead_flg;
	}

	/// <summary>
	/// True when the leader's level is at least the given level, so a level of 0 passes any leader.
	/// </summary>
	public static bool IsNaviLevelMore(long trn_party_id, int level) {
		string query = string.Format(
			@"select trn_character_stack.* from
(select * from local_party_members where local_party_id={0} and position=0) as tb1
join trn_character_stack on tb1.character_stack_id=trn_character_stack.id;",
			trn_party_id
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return false;
		}

		if (dataTable.Rows.Count == 0) {
			return false;
		}

		common.Character character = new common.Character(dataTable.Rows[0]);
		return character.level >= level;
	}

	/// <summary>
	/// Checks that the party is in the given status and, for any status but Wait, returns in
	/// dungeonName the name of the dungeon in the party's newest local_dungeon_logs row (highest
	/// id). For Wait the query reads trn_party itself, so dungeonName gets that party row's own
	/// name column.
	/// </summary>
	public static bool IsPartyStatus(long trn_party_id, common.Party.Status status, out string dungeonName) {
		dungeonName = string.Empty;
		string query = string.Format(
			@"select mst_dungeon.name as name from mst_dungeon join
  (select tb1.mst_dungeon_id from trn_party join
    (select * from local_dungeon_logs where trn_party_id={0} order by id desc limit 0, 1) as tb1
  on trn_party.id=tb1.trn_party_id where trn_party.status={1}) as tb2
on mst_dungeon.id=tb2.mst_dungeon_id;",
			trn_party_id,
			(int) status
		);

		if (status == common.Party.Status.Wait) {
			query = string.Format(
				@"select * from trn_party where id={0} and status={1};",
				trn_party_id,
				(int) status
			);
		}

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return false;
		}

		if (dataTable.Rows.Count == 0) {
			return false;
		}
		dungeonName = dataTable.Rows[0]["name"].ToString();
		return true;
	}

	/// <summary>
	/// Reads the first trn_player birthday and compares only month and day with GameManager's
	/// current time, so the year is ignored; a 29 February birthday matches only in leap years.
	/// </summary>
	public static bool IsBirthday() {
		string query = @"select birthday from trn_player;";
		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return false;
		}
		if (dataTable.Rows.Count == 0) {
			return false;
		}

		DateTime birthday = DateTime.Parse(dataTable.Rows[0]["birthday"].ToString());
		DateTime now = GameManager.instance.GetCurrentDateTime();

		return now.Month == birthday.Month && now.Day == birthday.Day;
	}
}
