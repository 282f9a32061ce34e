/*
 * Holds one dungeon series row with an id, a name and an integer type, and builds the single or
 * batched insert for mst_dungeon_series.
 */
using UnityEngine;

namespace mst
{
	[System.Serializable]
	public class mst_DungeonSeries : MstBase
	{
		public		int		id;										// ID
		public		string	name;									// 名前
		public		int		type;									// 種別(def.DungeonSeriesType)

		public override bool InsertDatabase()
		{
			string sql = "insert into mst_dungeon_series (\nid, name, type)\nvalues(\n" +
						id + ", '" +
						SqlText.Escape(name) + "', " +
						type + ")";
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_dungeon_series (id, name, type) values";
		}

		public override string InsertValues()
		{
			// For id 2 and type 1 the tuple is "(2, '<escaped name>', 1)".
			return "(" +
						id + ", '" +
						SqlText.Escape(name) + "', " +
						type + ")";
		}
	}
}
