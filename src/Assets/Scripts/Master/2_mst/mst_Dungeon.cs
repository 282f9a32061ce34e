using UnityEngine;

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
		}

		public override bool InsertDatabase()
		{
			string sql = "insert into mst_dungeon (\nid, name, series_id, dungeon_type, shortcut_rg, clear_kouken_point, sp_ticket_num)\nvalues(\n" +
						id + ", '" +
						SqlText.Escape(name) + "', " +
						series_id + ", " +
						dungeon_type + ", " +
						shortcut_rg + ", " +
						clear_kouken_point + ", " +
						sp_ticket_num + ")";
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_dungeon (id, name, series_id, dungeon_type, shortcut_rg, clear_kouken_point, sp_ticket_num) values";
		}

		public override string InsertValues()
		{
			return "(" +
						id + ", '" +
						SqlText.Escape(name) + "', " +
						series_id + ", " +
						dungeon_type + ", " +
						shortcut_rg + ", " +
						clear_kouken_point + ", " +
						sp_ticket_num + ")";
		}
	}
}
