/*
 * Reads and writes the party tables: trn_party holds each party and its status, and
 * local_party_members holds numbered slots per party, each pointing at a trn_character_stack id or
 * at 0 when empty. InitPartyMembers creates seven slots per party, after which UpdatePartyMember,
 * UpdateRemoveMembers and DeletePartyMembers change them. A party's index is its zero-based rank
 * when parties are ordered by id, computed in SQL by counting rows with a smaller id, and
 * InitPartyMembers stores the same ranks in party_index. The other methods read leaders, member
 * lists, sortie errors, analytics figures and the price of a party's carried items.
 */
using UnityEngine;
using System.Data;
using System.Collections.Generic;


public class PartyDatabase {
	/// <summary>
	/// Returns the smallest party id, or -1 when the query fails or there are no parties.
	/// </summary>
	public static int GetFirstPartyID() {
		string query = string.Format(
			@"select id from trn_party order by id asc limit 1;"
		);
		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return -1;
		}
		if (dataTable.Rows.Count == 0) {
			return -1;
		}
		return int.Parse(dataTable.Rows[0]["id"].ToString());
	}

	/// <summary>
	/// Loads one party together with its party_index, the count of parties with a smaller id.
	/// </summary>
	public static common.Party GetPartyData(long id) {
		string query = string.Format(
			@"select *, (select count(*)
from trn_party as q1
where q2.id > q1.id ) as party_index
from trn_party as q2
where q2.id = {0}",
			id
		);
		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return null;
		}
		if (dataTable.Rows.Count == 0) {
			return null;
		}
		common.Party data = new common.Party(dataTable.Rows[0]);
		return data;
	}

	/// <summary>
	/// Same as GetPartyData for every party; null, not an empty array, when there are none.
	/// </summary>
	public static common.Party[] GetPartyDatas() {
		string query = string.Format(
			@"select *, (select count(*)
from trn_party as q1
where q2.id > q1.id ) as party_index
from trn_party as q2;"
		);
		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return null;
		}
		if (dataTable.Rows.Count == 0) {
			return null;
		}

		common.Party[] parties = new common.Party[dataTable.Rows.Count];
		for (int row = 0; row < dataTable.Rows.Count; ++row) {
			parties[row] = new common.Party(dataTable.Rows[row]);
		}
		return parties;
	}

	/// <summary>
	/// Slots of one party ordered by position, including empty slots with stack id 0; null when the
	/// party has no slots.
	/// </summary>
	public static local.local_party_members[] GetPartyMembers(long local_party_id) {
		string query = string.Format(
			@"SELECT * FROM local_party_members WHERE local_party_id={0} ORDER BY position ASC;",
			local_party_id
		);
		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return null;
		}
		if (dataTable.Rows.Count == 0) {
			return null;
		}

		local.local_party_members[] party_members = new local.local_party_members[dataTable.Rows.Count];
		for (int row = 0; row < dataTable.Rows.Count; ++row) {
			party_members[row] = new local.local_party_members(dataTable.Rows[row]);
		}
		return party_members;
	}

	/// <summary>
	/// Maps each filled slot's character stack id to its party index. Dictionary.Add throws if one
	/// stack id sits in two slots.
	/// </summary>
	public static Dictionary<long, int> GetAllPartyMembers() {
		string query = string.Format(
			@"SELECT party_index, character_stack_id FROM local_party_members WHERE character_stack_id > 0;"
		);

		Dictionary<long, int> dict = new Dictionary<long, int>();
		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return dict;
		}

		for (int row = 0; row < dataTable.Rows.Count; ++row) {
			int party_index = int.Parse(dataTable.Rows[row]["party_index"].ToString());
			int character_stack_id = int.Parse(dataTable.Rows[row]["character_stack_id"].ToString());
			dict.Add(character_stack_id, party_index);
		}

		return dict;
	}

	public static bool UpdatePartyMember(long local_party_id, int position, long @base = 0, long material = 0) {
		string query_1 = string.Format(
			@"update local_party_members set character_stack_id = {0} where character_stack_id = {1};",
			@base,
			material
		);

		string query_2 = string.Format(
			@"update local_party_members set character_stack_id = {0} where local_party_id = {1} and position = {2};",
			material,
			local_party_id,
			position        
		);

		if (material == 0) {
			// 削除
			return SqliteManager.ExecuteNonQuery(query_2);
		} else {
			// 更新
			if (SqliteManager.ExecuteNonQuery(query_1) == false) {
				return false;
			}
			if (SqliteManager.ExecuteNonQuery(query_2) == false) {
				return false;
			}
			return true;
		}
	}

	public static bool UpdateStatus(long id, int status) {
		string query = string.Format(
			@"update trn_party set status = {0} where id = {1}",
			status,
			id
		);
		return SqliteManager.ExecuteNonQuery(query);
	}

	/// <summary>
	/// Single quotes in the name are doubled so they stay inside the SQL string literal; null is
	/// written as an empty name.
	/// </summary>
	public static bool UpdateName(int id, string name) {
		string query = string.Format(
			@"update trn_party set name = '{0}' where id = {1}",
			(name ?? string.Empty).Replace("'", "''"),
			id
		);
		return SqliteManager.ExecuteNonQuery(query);
	}

	/// <summary>
	/// Initializes SqliteManager before querying, and returns the first stack id found or 0 when
	/// there is none.
	/// </summary>
	public static int GetInitCharacterIdforSync() {
		SqliteManager.Initialize();
		string query = @"select id from trn_character_stack limit 1;";
		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false || dataTable.Rows.Count == 0) {
			return 0;
		}
		return int.Parse(dataTable.Rows[0]["id"].ToString());
	}
	
	public static bool DeletePartyMembers() {
		string query = @"delete from local_party_members";
		return SqliteManager.ExecuteNonQuery(query);
	}

	/// <summary>
	/// Creates seven slots for every party, ordered by id, in one multi-row INSERT: party_index is
	/// the rank in that order, and only the first party's position 0 gets the given stack, all
	/// other slots 0. Two parties give fourteen rows.
	/// </summary>
	public static void InitPartyMembers(long trn_character_stack_id) {
		string query = @"select id from trn_party order by trn_party.id ASC;";
		DataTable dataTable;
		SqliteManager.ExecuteQuery(query, out dataTable);

		query = @"INSERT INTO local_party_members (local_party_id, party_index, position, character_stack_id) VALUES";
		for (int party_index = 0; party_index < dataTable.Rows.Count; ++party_index) {
			for (int position = 0; position < 7; ++position) {
				string string_value = "(";
				string_value += int.Parse(dataTable.Rows[party_index]["id"].ToString()) + ", ";
				string_value += party_index + ", ";
				string_value += position + ", ";
				if (party_index == 0 && position == 0) {
					string_value += trn_character_stack_id + ")";
				} else {
					string_value += 0 + ")";
				}
				query += string_value + ", ";
			}
		}
		// Removes the trailing ", " left after the last value tuple.
		query = query.Substring(0, query.Length - 2) + ";";
		SqliteManager.ExecuteNonQuery(query);
	}


	/// <summary>
	/// Same layout as the other overload, but the first party's slots take the first stack ids in
	/// id order, up to seven; with three stacks, positions 0 to 2 are filled and 3 to 6 get 0.
	/// </summary>
	public static void InitPartyMembers() {
		string query_1 = @"select id from trn_party order by id ASC;";
		DataTable dataTable_1;
		SqliteManager.ExecuteQuery(query_1, out dataTable_1);

		string query_2 = @"select id from trn_character_stack order by id ASC;";
		DataTable dataTable_2;
		SqliteManager.ExecuteQuery(query_2, out dataTable_2);

		string query_3 = @"INSERT INTO local_party_members (local_party_id, party_index, position, character_stack_id) VALUES";
		for (int party_index = 0; party_index < dataTable_1.Rows.Count; ++party_index) {
			for (int position = 0; position < 7; ++position) {
				string string_value = "(";
				string_value += dataTable_1.Rows[party_index]["id"].ToString() + ", ";
				string_value += party_index + ", ";
				string_value += position + ", ";
				if (party_index == 0 && position < dataTable_2.Rows.Count) {
					string_value += dataTable_2.Rows[position]["id"].ToString() + ")";
				} else {
					string_value += 0 + ")";
				}
				query_3 += string_value + ", ";
			}
		}
		query_3 = query_3.Substring(0, query_3.Length - 2) + ";";
		SqliteManager.ExecuteNonQuery(query_3);
	}

	/// <summary>
	/// Loads the party's slot-0 stack together with its master asset_bundle_id; null when the slot
	/// is empty.
	/// </summary>
	public static common.Character GetPartyLeader(long trn_party_id) {
		string query = string.Format(
			@"select tb2.*, mst_character.asset_bundle_id as asset_bundle_id from
	(select trn_character_stack.* from 
		(select character_stack_id from local_party_members where local_party_id={0} and position=0) as tb1
	join trn_character_stack on tb1.character_stack_id = trn_character_stack.id) as tb2
join mst_character on tb2.mst_character_id = mst_character.id;",
			trn_party_id
		);
		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return null;
		}
		if (dataTable.Rows.Count == 0) {
			return null;
		}

		return new common.Character(dataTable.Rows[0]);
	}

	/// <summary>
	/// Collects filled slot stack ids from all parties, ordered by position only, so members of
	/// different parties interleave.
	/// </summary>
	public static List<long> GetCharacterIDsInParty() {
		string query = string.Format(
			@"SELECT * FROM local_party_members WHERE character_stack_id>0 ORDER BY position ASC;"
		);
		DataTable dataTable;
		SqliteManager.ExecuteQuery(query, out dataTable);

		List<long> ids = new List<long>();
		foreach (DataRow row in dataTable.Rows) {
			ids.Add(int.Parse(row["character_stack_id"].ToString()));
		}
		return ids;
	}

	/// <summary>
	/// Leader of the party with party_index 0, found by slot index rather than by party id.
	/// </summary>
	public static common.Character GetFirstPartyLeader() {
		string query = @"select trn_character_stack.* from
(select * from local_party_members where party_index = 0 and position = 0) as tb1
join trn_character_stack on tb1.character_stack_id = trn_character_stack.id;";
		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false || dataTable.Rows.Count == 0) {
			return null;
		}

		return new common.Character(dataTable.Rows[0]);
	}

	/// <summary>
	/// Scans the party's members in returned order and reports the first problem found: 2 when
	/// dead_flg is "3", 1 for any other nonzero dead_flg, 3 for an abnormal_condition other than
	/// the zero string, and 0 when no member has one. Each member's dead_flg is checked before its
	/// condition.
	/// </summary>
	public static int GetSortieError(long trn_party_id) {
		string query = string.Format(
			@"select trn_character_stack.dead_flg, trn_character_stack.abnormal_condition
from local_party_members join trn_character_stack on local_party_members.character_stack_id = trn_character_stack.id
where local_party_members.local_party_id = {0};",
			trn_party_id
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return 0;
		}

		for (int row = 0; row < dataTable.Rows.Count; ++row) {
			DataRow record = dataTable.Rows[row];
			if (record["dead_flg"].ToString() == "3") {
				return 2;
			}
			if (record["dead_flg"].ToString() != "0") {
				return 1;
			}
			if (record["abnormal_condition"].ToString() != "0000000000000000") {
				return 3;
			}
		}
		return 0;
	}

	/// <summary>
	/// One flag per party index, ten in all, set when that party has any dead or abnormal member;
	/// all false when the query fails or finds nothing.
	/// </summary>
	public static bool[] GetSortieErrors() {
		bool[] has_errors = new bool[10];

		string query = string.Format(
@"select distinct local_party_members.party_index from local_party_members join 
  trn_character_stack on local_party_members.character_stack_id = trn_character_stack.id and 
    (trn_character_stack.dead_flg!=0 or trn_character_stack.abnormal_condition!='0000000000000000');"
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return has_errors;
		}
		if (dataTable.Rows.Count == 0) {
			return has_errors;
		}

		for (int row = 0; row < dataTable.Rows.Count; ++row) {
			int party_index = int.Parse(dataTable.Rows[row]["party_index"].ToString());
			has_errors[party_index] = true;
		}
		return has_errors;
	}


	/// <summary>
	/// Empties every slot holding one of the ids with a single UPDATE whose condition is an OR
	/// chain: {4, 9} gives "character_stack_id = 4 or character_stack_id = 9". A null or empty
	/// array changes nothing and returns true.
	/// </summary>
	public static bool UpdateRemoveMembers(long[] ids) {
		if (ids == null || ids.Length == 0) {
			return true;
		}

		string where = string.Empty;
		foreach (long id in ids) {
			if (where.Length == 0) {
				where += " character_stack_id = " + id;
			} else {
				where += " or character_stack_id = " + id;
			}
		}

		string query = string.Format(
@"update local_party_members set character_stack_id = 0
            where{0};", where
		);
		return SqliteManager.ExecuteNonQuery(query);
	}

	/// <summary>
	/// Member count, truncated average, highest and lowest level of the party, tagged with the
	/// dungeon id. An aggregate query returns one row, and ifnull turns an empty party into zeros;
	/// when the query fails the dictionary stays empty.
	/// </summary>
	public static Dictionary<string, int> GetAnalyticsPartyData(int mst_dungeon_id, long trn_party_id) {
		Dictionary<string, int> dict = new Dictionary<string, int>();
		string query = @"
select
	count(*) as count, ifnull(cast(avg(level) as int), 0) as average_level, ifnull(max(level), 0) as max_level, ifnull(min(level), 0) as min_level
from
	local_party_members as lpm
inner join
	trn_character_stack as tcs
on
	lpm.character_stack_id = tcs.id
where
	lpm.local_party_id = " + trn_party_id;

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable)) {
			dict.Add("mst_dungeon_id", mst_dungeon_id);
			dict.Add("count", int.Parse(dataTable.Rows[0]["count"].ToString()));
			dict.Add("max_level", int.Parse(dataTable.Rows[0]["max_level"].ToString()));
			dict.Add("min_level", int.Parse(dataTable.Rows[0]["min_level"].ToString()));
			dict.Add("average_level", int.Parse(dataTable.Rows[0]["average_level"].ToString()));
		}
		return dict;
	}

	/// <summary>
	/// Prices the items carried by a party. Each entry of Items stands for group_id index+1 and
	/// holds a class: 1 to 3 are summed from price_adventure_point into silver, 4 and up from
	/// price_rg into gold using class minus 3. Items {0, 2, 5} ask for group 2 class 2 in silver
	/// and group 3 class 2 in gold; 0 is skipped.
	/// </summary>
	public static bool GetPartyItemPrice(long trn_party_id, out int gold, out int silver) {
		gold = 0;
		silver = 0;

		string query = string.Format(
			@"select * from local_party_items where local_party_id={0};",
			trn_party_id
		);

		DataTable dataTable;
		if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
			return false;
		}

		if (dataTable.Rows.Count == 0) {
			return false;
		}

		local.local_party_items party_items = new local.local_party_items(dataTable.Rows[0]);
		int[] items = party_items.Items;

		query = "select sum(price_adventure_point) as silver from mst_portable where ";
		bool need_calc_silver = false;
		for (int row = 0; row < items.Length; ++row) {
			int class_id = items[row];
			if (class_id == 0 || class_id > 3) {
				continue;
			}
			need_calc_silver = true;
			query += "(group_id=" + (row+1) + " and class_id=" + class_id + ") or ";
		}
		if (need_calc_silver) {
			// Drops the trailing " or " so the WHERE clause ends on its last condition.
			query = query.Substring(0, query.Length - 4) + ";";
			if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
				return false;
			}
			if (dataTable.Rows.Count == 0) {
				return false;
			}

			silver = int.Parse(dataTable.Rows[0]["silver"].ToString());
		}

		// gold
		query = "select sum(price_rg) as gold from mst_portable where ";

		bool need_calc_gold = false;
		for (int row = 0; row < items.Length; ++row) {
			int class_id = items[row];
			if (class_id == 0 || class_id < 4) {
				continue;
			}
			need_calc_gold = true;
			query += "(group_id=" + (row+1) + " and class_id=" + (class_id - 3) + ") or ";
		}

		if (need_calc_gold) {
			query = query.Substring(0, query.Length - 4) + ";";
			if (SqliteManager.ExecuteQuery(query, out dataTable) == false) {
				return false;
			}
			if (dataTable.Rows.Count == 0) {
				return false;
			}

			gold = int.Parse(dataTable.Rows[0]["gold"].ToString());
		}

		return true;
	}
}
