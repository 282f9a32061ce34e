/*
 * Holds one dungeon master row, covering everything from its text and series to floor counts and a
 * map position. The constructor copies whichever columns the DataRow has. The row can then be
 * written to mst_dungeon on its own through InsertDatabase, or as one tuple of a batch through
 * InsertValuesInit and InsertValues. All three statements list the same fourteen columns in the
 * same order, because values are matched to columns only by position.
 */
using UnityEngine;
using System.Globalization;

namespace mst
{
	[System.Serializable]
	public class mst_Dungeon : MstBase
	{
		public		int		id;										// ID
		public		string	name;									// 名前
		public		int		series_id;								// シリーズID
		public		int		dungeon_type;							// 種別(0=通常、1～3=特殊、2=時間制限)
		public		int		shortcut_rg;							// 即時帰還の金額
		public		int		clear_kouken_point;						// クリアに必要な攻勲点
		public		int		sp_ticket_num;							// 必要なチケット数
		public		string	description;							// 説明
		public		int		level;									// 難易度(1～10)
		public		int		floor_num;								// 階層数
		public		int		log_num;								// 1階層のログ数
		public		int		log_seconds;							// ログ1件の秒数
		public		float	pos_x;									// 地図上の旗の位置
		public		float	pos_y;

		/// <summary>
		/// Every column is optional, and a missing key leaves its field at 0 or null. Integer and
		/// float columns throw from int.Parse or float.Parse on text those methods cannot read.
		/// </summary>
		public mst_Dungeon(DataRow dr)
		{
			if (dr.ContainsKey("id")) {
				id = int.Parse(dr["id"].ToString());
			}
			if (dr.ContainsKey("name")) {
				name = dr["name"].ToString();
			}
			if (dr.ContainsKey("series_id")) {
				series_id = int.Parse(dr["series_id"].ToString());
			}
			if (dr.ContainsKey("dungeon_type")) {
				dungeon_type = int.Parse(dr["dungeon_type"].ToString());
			}
			if (dr.ContainsKey("shortcut_rg")) {
				shortcut_rg = int.Parse(dr["shortcut_rg"].ToString());
			}
			if (dr.ContainsKey("clear_kouken_point")) {
				clear_kouken_point = int.Parse(dr["clear_kouken_point"].ToString());
			}
			if (dr.ContainsKey("sp_ticket_num")) {
				sp_ticket_num = int.Parse(dr["sp_ticket_num"].ToString());
			}
			if (dr.ContainsKey("description")) {
				description = dr["description"].ToString();
			}
			if (dr.ContainsKey("level")) {
				level = int.Parse(dr["level"].ToString());
			}
			if (dr.ContainsKey("floor_num")) {
				floor_num = int.Parse(dr["floor_num"].ToString());
			}
			if (dr.ContainsKey("log_num")) {
				log_num = int.Parse(dr["log_num"].ToString());
			}
			if (dr.ContainsKey("log_seconds")) {
				log_seconds = int.Parse(dr["log_seconds"].ToString());
			}
			if (dr.ContainsKey("pos_x")) {
				pos_x = float.Parse(dr["pos_x"].ToString());
			}
			if (dr.ContainsKey("pos_y")) {
				pos_y = float.Parse(dr["pos_y"].ToString());
			}
		}

		public override bool InsertDatabase()
		{
			// Only name and description are escaped and wrapped in quotes. pos_x and pos_y use
			// InvariantCulture, so a value of 12.5f is written as "12.5" even where the locale
			// uses a decimal comma; a comma there would shift every following value by one column.
			string sql = "insert into mst_dungeon (\nid, name, series_id, dungeon_type, shortcut_rg, clear_kouken_point, sp_ticket_num, description, level, floor_num, log_num, log_seconds, pos_x, pos_y)\nvalues(\n" +
						id + ", '" +
						SqlText.Escape(name) + "', " +
						series_id + ", " +
						dungeon_type + ", " +
						shortcut_rg + ", " +
						clear_kouken_point + ", " +
						sp_ticket_num + ", '" +
						SqlText.Escape(description) + "', " +
						level + ", " +
						floor_num + ", " +
						log_num + ", " +
						log_seconds + ", " +
						pos_x.ToString(CultureInfo.InvariantCulture) + ", " +
						pos_y.ToString(CultureInfo.InvariantCulture) + ")";
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_dungeon (id, name, series_id, dungeon_type, shortcut_rg, clear_kouken_point, sp_ticket_num, description, level, floor_num, log_num, log_seconds, pos_x, pos_y) values";
		}

		public override string InsertValues()
		{
			// This tuple must keep the column order of InsertValuesInit. Adding a column means
			// changing the field list, the constructor and all three statements together.
			return "(" +
						id + ", '" +
						SqlText.Escape(name) + "', " +
						series_id + ", " +
						dungeon_type + ", " +
						shortcut_rg + ", " +
						clear_kouken_point + ", " +
						sp_ticket_num + ", '" +
						SqlText.Escape(description) + "', " +
						level + ", " +
						floor_num + ", " +
						log_num + ", " +
						log_seconds + ", " +
						pos_x.ToString(CultureInfo.InvariantCulture) + ", " +
						pos_y.ToString(CultureInfo.InvariantCulture) + ")";
		}
	}
}
