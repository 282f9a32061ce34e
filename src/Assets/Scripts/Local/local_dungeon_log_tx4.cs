/*
 * Carries one numbered text part of a dungeon log entry: a master text id plus up to five
 * substitution strings, s1 to s5. It is built from a database row or from a response Detail. It
 * can be written either as a full insert statement or as a bare values tuple.
 */
using UnityEngine;
using System;
using System.Data;

namespace local
{
public class local_dungeon_log_tx4 {
	public int local_dungeon_log_id;
	public int logNo;
    public int tx4_no;
    public int mst_dungeon_log_text_id;
    public string s1;
    public string s2;
    public string s3;
    public string s4;
    public string s5;
    
	public local_dungeon_log_tx4(DataRow dr)
	{
        if (dr.ContainsKey("local_dungeon_log_id")) {
            local_dungeon_log_id = int.Parse(dr["local_dungeon_log_id"].ToString());
        }
        if (dr.ContainsKey("logNo")) {
            logNo = int.Parse(dr["logNo"].ToString());
        }
        if (dr.ContainsKey("tx4_no")) {
            tx4_no = int.Parse(dr["tx4_no"].ToString());
        }
        if (dr.ContainsKey("mst_dungeon_log_text_id")) {
            mst_dungeon_log_text_id = int.Parse(dr["mst_dungeon_log_text_id"].ToString());
        }
        if (dr.ContainsKey("s1")) {
            s1 = dr["s1"].ToString();
        }
        if (dr.ContainsKey("s2")) {
            s2 = dr["s2"].ToString();
        }
        if (dr.ContainsKey("s3")) {
            s3 = dr["s3"].ToString();
        }
        if (dr.ContainsKey("s4")) {
            s4 = dr["s4"].ToString();
        }
        if (dr.ContainsKey("s5")) {
            s5 = dr["s5"].ToString();
        }
    }

    /// <summary>
    /// The response supplies neither local_dungeon_log_id nor logNo, so both stay 0 until the
    /// caller assigns them before writing.
    /// </summary>
    public local_dungeon_log_tx4(response.Detail detail)
    {
        tx4_no = detail.no;
        mst_dungeon_log_text_id = detail.mtid;
        s1 = detail.s1;
        s2 = detail.s2;
        s3 = detail.s3;
        s4 = detail.s4;
        s5 = detail.s5;
    }

    public string[] GetS() {
    	// Returns s1 to s5 in order as a new array; any of them may be null.
    	return new string[] {s1, s2, s3, s4, s5};
    }

    private static string Escape(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    public bool InsertDatabase()
    {
        // Null strings concatenate as empty text, so a missing s value is stored as ''.
        string sql = @"insert into local_dungeon_log_tx4 (
local_dungeon_log_id, logNo, tx4_no, mst_dungeon_log_text_id, s1, s2, s3, s4, s5)
values(
" + local_dungeon_log_id + @", " + logNo + @", " + tx4_no + @", " + mst_dungeon_log_text_id + @", '" + Escape(s1)
            + @"', '" + Escape(s2) + @"', '" + Escape(s3) + @"', '" + Escape(s4) + @"', '" + Escape(s5) + @"')";

        return SqliteManager.ExecuteNonQuery(sql);
    }

    public string InsertValues()
    {
        // Produces the same nine values as InsertDatabase, in the same column order and with the
        // same quoting, but without the insert header. For example: (3, 12, 1, 45, 'a', '', '',
        // '', '').
        return "("
            + local_dungeon_log_id + @", " + logNo + @", " + tx4_no + @", " + mst_dungeon_log_text_id + @", '" + Escape(s1)
            + @"', '" + Escape(s2) + @"', '" + Escape(s3) + @"', '" + Escape(s4) + @"', '" + Escape(s5) + @"')";
    }
}

}
