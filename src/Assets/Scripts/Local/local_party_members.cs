/*
 * Maps a local_party_members row, holding one character placed at a position in a party slot, to
 * an object and writes it back as a new row.
 */
using UnityEngine;
using System;
using System.Data;

namespace local {
public class local_party_members
{
	public int id;
	[SerializeField]
	private string local_party_id;
	public int party_index;
	public int position;
	public int character_stack_id;
	
	public local_party_members(DataRow dr)
	{
		if (dr.ContainsKey("id")) { id = int.Parse(dr["id"].ToString()); }
		if (dr.ContainsKey("local_party_id")) { local_party_id = dr["local_party_id"].ToString(); }
		if (dr.ContainsKey("party_index")) { party_index = int.Parse(dr["party_index"].ToString()); }
		if (dr.ContainsKey("position")) { position = int.Parse(dr["position"].ToString()); }
		if (dr.ContainsKey("character_stack_id")) { character_stack_id = int.Parse(dr["character_stack_id"].ToString()); }
	}

	/// <summary>
	/// Parses the stored party id text on each access, throwing when it is null or non-numeric.
	/// </summary>
	public long Local_party_id { get { return long.Parse(local_party_id); } }

	private static string Escape(string value)
	{
		return value == null ? null : value.Replace("'", "''");
	}

	public bool InsertDatabase()
	{
		// id is inserted as given, and the party id as a quoted string with its single quotes
		// doubled.
		string sql = 
			@"insert into local_party_members (
id, local_party_id, party_index, position, character_stack_id)
values(
" + id + @", '" + Escape(local_party_id) + @"', " + party_index + @", " + position + @", " + character_stack_id + @")";
		return SqliteManager.ExecuteNonQuery(sql);
	}
}

}
