/*
 * Maps a local_navigator_party row, holding a character id with its party slot and priority, to an
 * object and writes it back as a new row.
 */
using UnityEngine;
using System.Data;

namespace local {
public class local_navigator_party {
    public int  mst_character_id;
    public int  party_index;
    public int  priority;
    
	public local_navigator_party(DataRow dr)
	{
        // A missing column leaves its field at 0. All three values are inserted unquoted as
        // integers.
        if (dr.ContainsKey("mst_character_id")) { mst_character_id = int.Parse(dr["mst_character_id"].ToString()); }
        if (dr.ContainsKey("party_index")) { party_index = int.Parse(dr["party_index"].ToString()); }
        if (dr.ContainsKey("priority")) { priority = int.Parse(dr["priority"].ToString()); }
    }

    public bool InsertDatabase()
    {
        string sql = string.Format(@"insert into local_navigator_party (
mst_character_id, party_index, priority)
values(
" + mst_character_id + @", " + party_index + @", " + priority + @")");
        return SqliteManager.ExecuteNonQuery(sql);
    }

}

}
