/*
 * Maps rows of the local_capture_characters SQLite table to objects and back through
 * SqliteManager. The row constructor and GetDatabaseList read records, while InsertDatabase and
 * DeleteDatabase write single records keyed by the numeric text held in id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Data;

namespace local
{
[Serializable]
public class local_capture_characters
{
	[SerializeField]
	public string id;
	[SerializeField]
	public int mst_character_id;
	[SerializeField]
	public string message;

	public local_capture_characters(string id, int mst_character_id, string message)
	{
		this.id = id;
		this.mst_character_id = mst_character_id;
		this.message = message;
	}

	public local_capture_characters(DataRow dr)
	{
		if (dr.ContainsKey("id")) { id = dr["id"].ToString(); }
		if (dr.ContainsKey("mst_character_id")) { mst_character_id = int.Parse(dr["mst_character_id"].ToString()); }
		if (dr.ContainsKey("message")) { message = dr["message"].ToString(); }
	}

	/// <summary>
	/// Parses id again on each access, so an id that is null or not a whole number throws here, and
	/// that also stops InsertDatabase before any SQL runs.
	/// </summary>
	public long ID { get { return long.Parse(id); } }

	private static string Escape(string value)
	{
		// Doubles single quotes so the text can sit inside a quoted SQL literal. A null message
		// formats as empty text and is stored as ''.
		return value == null ? null : value.Replace("'", "''");
	}

	public bool InsertDatabase()
	{
		string sql = string.Format(@"
                insert into local_capture_characters
	                (id, mst_character_id, message)
	                values
                    ({0}, {1}, '{2}');",
	                       ID, mst_character_id, Escape(message));

		return SqliteManager.ExecuteNonQuery(sql);
	}

	public static int GetDatabaseCount()
	{
		SqliteManager.Initialize();
		string sql = string.Format(
			@"SELECT COUNT(*) FROM local_capture_characters;");

		DataTable dt;
		SqliteManager.ExecuteQuery(sql, out dt);

		// The count comes back as one row whose only column is named by the expression text
		// COUNT(*).
		return int.Parse(dt.Rows[0]["COUNT(*)"].ToString());
	}

	public static List<local_capture_characters> GetDatabaseList()
	{
		SqliteManager.Initialize();
		string sql = string.Format(
			@"SELECT * FROM local_capture_characters");

		DataTable dt;
		SqliteManager.ExecuteQuery(sql, out dt);

        if (dt.Rows.Count > 0)
        {
            List<local_capture_characters> datas = new List<local_capture_characters>();
            foreach (DataRow dr in dt.Rows)
            {
                datas.Add(new local_capture_characters(dr));
            }

            return datas;
        }
        
		// An empty table gives null rather than an empty list, so callers must check for null.
		return null;
	}

	public bool DeleteDatabase()
	{
		long deleteId;
		// An id that is not numeric makes the method return false without running any SQL.
		if (!long.TryParse(id, out deleteId)) { return false; }

		string sql = string.Format(@"
                delete from local_capture_characters where id = {0}",
		                           deleteId);

		return SqliteManager.ExecuteNonQuery(sql);
	}
}

}
