/*
 * Holds the ten item slot values of one local party, keyed by local_party_id, and reads, inserts
 * and updates the matching local_party_items row. getItemCount and setItemCount address the slots
 * by a zero-based index, and Items returns all ten in slot order.
 */
using UnityEngine;
using System;
using System.Data;

namespace local {
public class local_party_items
{
	[SerializeField]
	private string local_party_id;
	public int item_1;
	public int item_2;
	public int item_3;
	public int item_4;
	public int item_5;
	public int item_6;
	public int item_7;
	public int item_8;
	public int item_9;
	public int item_10;
	
	public local_party_items(DataRow dr)
	{
		// A null row gives an instance with every slot at 0 and no party id.
		if (dr == null) { return; }
		if (dr.ContainsKey("local_party_id")) { local_party_id = dr["local_party_id"].ToString(); }
		if (dr.ContainsKey("item_1")) { item_1 = int.Parse(dr["item_1"].ToString()); }
		if (dr.ContainsKey("item_2")) { item_2 = int.Parse(dr["item_2"].ToString()); }
		if (dr.ContainsKey("item_3")) { item_3 = int.Parse(dr["item_3"].ToString()); }
		if (dr.ContainsKey("item_4")) { item_4 = int.Parse(dr["item_4"].ToString()); }
		if (dr.ContainsKey("item_5")) { item_5 = int.Parse(dr["item_5"].ToString()); }
		if (dr.ContainsKey("item_6")) { item_6 = int.Parse(dr["item_6"].ToString()); }
		if (dr.ContainsKey("item_7")) { item_7 = int.Parse(dr["item_7"].ToString()); }
		if (dr.ContainsKey("item_8")) { item_8 = int.Parse(dr["item_8"].ToString()); }
		if (dr.ContainsKey("item_9")) { item_9 = int.Parse(dr["item_9"].ToString()); }
		if (dr.ContainsKey("item_10")) { item_10 = int.Parse(dr["item_10"].ToString()); }
	}

	/// <summary>
	/// Parses the stored id text on each access. UpdateDatabase depends on it, so a missing or
	/// non-numeric id throws there.
	/// </summary>
	public long Local_party_id { get { return long.Parse(local_party_id); } }

	public int[] Items { get { return new int[]{item_1, item_2, item_3, item_4, item_5, item_6, item_7, item_8, item_9, item_10}; } }

	public int getItemCount(int index)
	{
		int count = 0;
		// Indexes 0 to 8 select item_1 to item_9, and every other index falls through to item_10.
		// So 9 gives item_10, and so do -1 and 15.
		switch(index)
		{
			case 0: count = item_1; break;
			case 1: count = item_2; break;
			case 2: count = item_3; break;
			case 3: count = item_4; break;
			case 4: count = item_5; break;
			case 5: count = item_6; break;
			case 6: count = item_7; break;
			case 7: count = item_8; break;
			case 8: count = item_9; break;
			default: count = item_10; break;
		}
		return count;
	}
	public void setItemCount(int index, int count)
	{
		// Uses the same index mapping as getItemCount, so an out-of-range index overwrites
		// item_10.
		switch(index)
		{
			case 0: item_1 = count; break;
			case 1: item_2 = count; break;
			case 2: item_3 = count; break;
			case 3: item_4 = count; break;
			case 4: item_5 = count; break;
			case 5: item_6 = count; break;
			case 6: item_7 = count; break;
			case 7: item_8 = count; break;
			case 8: item_9 = count; break;
			default: item_10 = count; break;
		}
	}

	private static string Escape(string value)
	{
		return value == null ? null : value.Replace("'", "''");
	}

	public bool InsertDatabase()
	{
		// The party id is inserted here as a quoted string, while GetDatabase and UpdateDatabase
		// compare it as a bare number.
		string sql = 
			@"insert into local_party_items (
local_party_id, item_1, item_2, item_3, item_4, item_5, item_6, item_7, item_8, item_9, item_10)
values(
'" + Escape(local_party_id) + @"', " + item_1 + @", " + item_2 + @", " + item_3 + @", " + item_4 + @", " + item_5 + @", " + item_6 + @", " + item_7 + @", " + item_8 + @", " + item_9 + @", " + item_10 + @")";
		return SqliteManager.ExecuteNonQuery(sql);
	}

	public static local_party_items GetDatabase(long id) {
		string sql = string.Format(
			@"SELECT * FROM `local_party_items`
WHERE `local_party_id` = " + id + @";
");
		DataTable result;
		// A failed query and a missing row both give null. When several rows match, only the first
		// is used.
		if (!SqliteManager.ExecuteQuery(sql, out result)) { return null; }
		if (result.Rows.Count == 0) { return null; }

		return new local_party_items(result.Rows[0]);
	}

	public bool UpdateDatabase() {
		// Placeholder {0} is the party id for the where clause, and {1} to {10} fill item_1 to
		// item_10 in order.
		string sql = string.Format(
@"update local_party_items set
                item_1 = {1}, item_2 = {2}, item_3 = {3},
                item_4 = {4}, item_5 = {5}, item_6 = {6}, item_7 = {7},
                item_8 = {8}, item_9 = {9}, item_10 = {10}
                where local_party_id = {0}",
				Local_party_id, item_1, item_2, item_3, item_4, item_5, item_6, item_7, item_8, item_9, item_10);
		return SqliteManager.ExecuteNonQuery(sql);
	}
}

}
