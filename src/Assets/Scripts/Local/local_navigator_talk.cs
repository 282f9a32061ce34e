/*
 * Maps a local_navigator_talk row, holding an id, a character id and a recorder count, to an
 * object and writes it back as a new row.
 */
using UnityEngine;
using System.Data;

namespace local {
public class local_navigator_talk {
    public int  id;
    public int  character_id;
    public int  recorder_count;
    
	public local_navigator_talk(DataRow dr)
	{
        if (dr.ContainsKey("id")) { id = int.Parse(dr["id"].ToString()); }
        if (dr.ContainsKey("character_id")) { character_id = int.Parse(dr["character_id"].ToString()); }
        if (dr.ContainsKey("recorder_count")) { recorder_count = int.Parse(dr["recorder_count"].ToString()); }
    }

    public bool InsertDatabase()
    {
        string sql = string.Format(@"insert into local_navigator_talk (
id, character_id, recorder_count)
values(
" + id + @", " + character_id + @", " + recorder_count + @")");
        return SqliteManager.ExecuteNonQuery(sql);
    }

}

}
