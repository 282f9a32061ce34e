/*
 * Holds one line of dungeon log text keyed by id, read from a DataRow and written to
 * mst_dungeon_log_text.
 */
using UnityEngine;

namespace mst
{
	[System.Serializable]
	public class mst_DungeonLogText : MstBase
	{
		public		int		id;										// ID
		public		string	log_text;								// ログの文言

		public mst_DungeonLogText(DataRow dr)
		{
			if (dr.ContainsKey("id")) {
				id = int.Parse(dr["id"].ToString());
			}
			if (dr.ContainsKey("log_text")) {
				log_text = dr["log_text"].ToString();
			}
		}

		public override bool InsertDatabase()
		{
			// The text is passed through SqlText.Escape and quoted. If the row had no log_text
			// key, the field is still null when it is escaped.
			string sql = "insert into mst_dungeon_log_text (\nid, log_text)\nvalues(\n" +
						id + ", '" +
						SqlText.Escape(log_text) + "')";
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_dungeon_log_text (id, log_text) values";
		}

		public override string InsertValues()
		{
			return "(" +
						id + ", '" +
						SqlText.Escape(log_text) + "')";
		}
	}
}
