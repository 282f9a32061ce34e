/*
 * Describes one battlefield, built either from a keyed row or by looking up a master id in the
 * local mst_dungeon table. The id constructor chains to the row constructor through GetDataRow,
 * which returns the first row the select finds, or a fresh row when the query fails or returns
 * nothing. Because every column is checked before it is read, a series-list row holding only
 * series fields fills just those, and name, description and series_name stay empty strings rather
 * than null.
 */
using System.Data;

namespace common
{
	/// <summary>
	/// 戦場 (シリーズ一覧では series_id, series_name のみ)
	/// </summary>
	public class Dungeon
	{
		public int id;
		public string name = string.Empty;
		public string description = string.Empty;
		/// <summary>
		/// 難易度 (1～10)
		/// </summary>
		public int level;
		public int floor_num;
		public int log_num;
		/// <summary>
		/// ログ1件の秒数
		/// </summary>
		public int log_seconds;
		/// <summary>
		/// 必要な通行手形の枚数
		/// </summary>
		public int sp_ticket_num;
		/// <summary>
		/// 地図上の旗の位置
		/// </summary>
		public float pos_x;
		public float pos_y;
		public int series_id;
		public string series_name = string.Empty;
		/// <summary>
		/// 種別 (DungeonDatabase.DUNGEON_TYPE)
		/// </summary>
		public int dungeon_type;

		public Dungeon( DataRow dr ) {
			if ( dr.ContainsKey( "id" ) ) { id = int.Parse( dr["id"].ToString() ); }
			if ( dr.ContainsKey( "name" ) ) { name = dr["name"].ToString(); }
			if ( dr.ContainsKey( "description" ) ) { description = dr["description"].ToString(); }
			if ( dr.ContainsKey( "level" ) ) { level = int.Parse( dr["level"].ToString() ); }
			if ( dr.ContainsKey( "floor_num" ) ) { floor_num = int.Parse( dr["floor_num"].ToString() ); }
			if ( dr.ContainsKey( "log_num" ) ) { log_num = int.Parse( dr["log_num"].ToString() ); }
			if ( dr.ContainsKey( "log_seconds" ) ) { log_seconds = int.Parse( dr["log_seconds"].ToString() ); }
			if ( dr.ContainsKey( "sp_ticket_num" ) ) { sp_ticket_num = int.Parse( dr["sp_ticket_num"].ToString() ); }
			// float.Parse uses the current culture, so the stored text must match that culture's
			// decimal separator.
			if ( dr.ContainsKey( "pos_x" ) ) { pos_x = float.Parse( dr["pos_x"].ToString() ); }
			if ( dr.ContainsKey( "pos_y" ) ) { pos_y = float.Parse( dr["pos_y"].ToString() ); }
			if ( dr.ContainsKey( "series_id" ) ) { series_id = int.Parse( dr["series_id"].ToString() ); }
			if ( dr.ContainsKey( "series_name" ) ) { series_name = dr["series_name"].ToString(); }
			if ( dr.ContainsKey( "dungeon_type" ) ) { dungeon_type = int.Parse( dr["dungeon_type"].ToString() ); }
		}

		public Dungeon( int mst_dungeon_id )
			: this( GetDataRow( mst_dungeon_id ) ) {
		}

		private static DataRow GetDataRow( int mst_dungeon_id ) {
			DataTable dt;
			// The id is formatted straight into the SQL text. The && means dt.Rows is only
			// inspected after ExecuteQuery reports success.
			if ( SqliteManager.ExecuteQuery( string.Format( "select * from mst_dungeon where id = {0};", mst_dungeon_id ), out dt ) && dt.Rows.Count > 0 ) {
				return dt.Rows[0];
			}
			// A row object is returned instead of null so the chained constructor can still call
			// ContainsKey on it.
			return new DataRow();
		}
	}
}
