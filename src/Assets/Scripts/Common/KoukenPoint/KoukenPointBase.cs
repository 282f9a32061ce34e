/*
 * Tracks kouken points: a player total, a maximum used for the overall rate, and one DungeonKouken
 * entry for each row of mst_dungeon. The dungeon list is filled lazily from the SQLite table on
 * the first UpdateKoukenPointBase call, after which save data overwrites per-dungeon points by
 * matching mst_dungeon_id. The getters search that list by dungeon or series and derive points,
 * clear status and rates from DungeonKouken. Unknown ids, or calls made before any update, get 0
 * or NotClear.
 */
using System.Collections.Generic;
using System.Data;
using trn;

namespace common {

	/// <summary>
	/// 攻勲点のもと
	/// </summary>
	public class KoukenPointBase {
		
		/// <summary>
		/// 攻勲点
		/// </summary>
		private int koukenPoint;

		/// <summary>
		/// 達成率用攻勲点
		/// </summary>
		private int maxKoukenPoint;

		/// <summary>
		/// ダンジョン別攻勲点
		/// </summary>
		private List<DungeonKouken> dungeonKoukens = new List<DungeonKouken>();
		
		/// <summary>
		/// The flag is set before the query runs, so a failed query is not retried, the list stays
		/// empty for the object's lifetime and every lookup returns its zero value.
		/// </summary>
		private bool isInit;
		
		public KoukenPointBase() {
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Init( ) {
			if ( isInit ) 
				return;
			isInit = true;
			
			string sql;
			DataTable dt;
			
			sql = "select id, series_id, clear_kouken_point from mst_dungeon";
			if ( !SqliteManager.ExecuteQuery( sql, out dt ) ) 
				return;
			
			for ( int i = 0; i < dt.Rows.Count; ++i ) {
				DataRow row = dt.Rows[i];
				// Each dungeon starts at 0 points, with its series and clear threshold taken from
				// the master table; the save data fills in the points afterwards.
				dungeonKoukens.Add( new DungeonKouken( new trn_DungeonKouken(int.Parse( row["id"].ToString() ), 
				                                                             0), 
				                                      int.Parse( row["series_id"].ToString() ),
				                                      int.Parse( row["clear_kouken_point"].ToString() )) );
			}
		}

		/// <summary>
		/// 攻勲点をセーブデータから更新
		/// </summary>
		/// <param name="koukenPoint">攻勲点</param>
		public void UpdateKoukenPointBase( int koukenPoint, trn_DungeonKouken[] trn_dungeon_kouken ) {
			
			Init( );
			
			this.koukenPoint = koukenPoint;
			
			for ( int i = 0; i < trn_dungeon_kouken.Length; ++i ) {
				// Save entries for dungeons missing from the master table are skipped. Dungeons
				// with no save entry keep their previous points, which is 0 on the first load.
				int idx = SearchIndex( trn_dungeon_kouken[i].mst_dungeon_id );
				if ( idx < 0 )
					continue;
					
				dungeonKoukens[idx].kouken_point = trn_dungeon_kouken[i].kouken_point;
			}
		}
		
		/// <summary>
		/// インデックス検索
		/// </summary>
		private int SearchIndex( int mst_dungeon_id ) {
			for ( int i = 0; i < dungeonKoukens.Count; ++i ) {
				// This is a linear search that returns the first match, so if mst_dungeon had a
				// duplicate id, the later copy would never receive points.
				if ( dungeonKoukens[i].mst_dungeon_id == mst_dungeon_id ) 
					return i;					
			}
			
			return -1;
		}
		
		public int KoukenPoint {
			get {
				return koukenPoint;	
			}
		}
		
		/// <summary>
		/// ダンジョンの攻勲点を取得する
		/// </summary>
		public int GetDungeonKoukenPoint( int mst_dungeon_id ) {
			if ( dungeonKoukens == null ) 
				return 0;
			
			for ( int i = 0; i < dungeonKoukens.Count; ++i ) {
				DungeonKouken dungeonKouken = dungeonKoukens[i];
				if ( dungeonKouken.mst_dungeon_id == mst_dungeon_id ) 
					return dungeonKouken.kouken_point;
			}
			
			return 0;
		}
		
		/// <summary>
		/// ダンジョンのクリアステータスを取得する
		/// </summary>
		public def.DungeonClearStatus GetDungeonClearStatus( int mst_dungeon_id ) {
			if ( dungeonKoukens == null ) 
				return def.DungeonClearStatus.NotClear;
			
			for ( int i = 0; i < dungeonKoukens.Count; ++i ) {
				DungeonKouken dungeonKouken = dungeonKoukens[i];	
				if ( dungeonKouken.mst_dungeon_id == mst_dungeon_id ) 
					return dungeonKouken.ClearStatus;
			}
			
			return def.DungeonClearStatus.NotClear;
		}

		/// <summary>
		/// ダンジョンの達成率を求める
		/// </summary>
		public float GetDungeonPercent( int mst_dungeon_id ) {
			if ( dungeonKoukens == null ) 
				return 0;
			
			for ( int i = 0; i < dungeonKoukens.Count; ++i ) {
				DungeonKouken dungeonKouken = dungeonKoukens[i];
				if ( dungeonKouken.mst_dungeon_id == mst_dungeon_id ) 
					return dungeonKouken.Percent;
			}
			
			return 0;
		}
		
		/// <summary>
		/// シリーズの達成率を求める
		/// </summary>
		public float GetSeriesPercent( int series_id ) {
			if ( dungeonKoukens == null )
				return 0;
			
			int clearedDungeonNumber = 0;
			int dungeonNumber = 0;
			
			for ( int i = 0; i < dungeonKoukens.Count; ++i ) {
				DungeonKouken dungeonKouken = dungeonKoukens[i];
				if ( dungeonKouken.series_id == series_id ) {
					++dungeonNumber;
					if ( dungeonKouken.IsClear ) 
						++clearedDungeonNumber;
				}
			}
			
			if ( dungeonNumber == 0 )
				return 0;
			
			// This is the fraction of the series' dungeons that are cleared: 3 cleared out of 4
			// gives 0.75. A series with no dungeons returns 0 before the division.
			return 1.0f * clearedDungeonNumber / dungeonNumber;
		}

		/// <summary>
		/// 達成率
		/// </summary>
		public float TotalPercent {
			get {
				// MaxKoukenPoint has to be set first, because with it at 0 the float division
				// gives infinity or NaN rather than throwing; 300 out of 1200 gives 0.25.
				return 1.0f * koukenPoint / maxKoukenPoint;
			}
		}

		public int MaxKoukenPoint {
			get {
				return maxKoukenPoint;
			}
			set {
				maxKoukenPoint = value;
			}
		}		
	}
	
	/// <summary>
	/// ダンジョン毎の攻勲点
	/// </summary>
	public class DungeonKouken {
		
		/// <summary>
		/// ダンジョンマスターID
		/// </summary>
		public int mst_dungeon_id;
		
		/// <summary>
		/// 攻勲点
		/// </summary>
		public int kouken_point;

		/// <summary>
		/// シリーズID
		/// </summary>
		public int series_id;
		
		/// <summary>
		/// クリアに必要な攻勲点
		/// </summary>
		public int clear_kouken_point;
		
		/// <summary>
		/// The dungeon id and current points come from the save record, while the series and clear
		/// threshold come from the master row.
		/// </summary>
		public DungeonKouken( trn_DungeonKouken tdk, int series_id, int clear_kouken_point ) {
			mst_dungeon_id = tdk.mst_dungeon_id;
			kouken_point = tdk.kouken_point;
			this.series_id = series_id;
			this.clear_kouken_point = clear_kouken_point;
		}
		
		/// <summary>
		/// 達成率
		/// </summary>
		public float Percent {
			get {
				if ( clear_kouken_point == 0 )
					return 0;
				// The rate is capped at 1: 50 of 200 gives 0.25, 250 of 200 gives 1, and a zero
				// threshold gives 0.
				return kouken_point > clear_kouken_point ? 1 : 1.0f * kouken_point / clear_kouken_point;
			}
		}
		
		/// <summary>
		/// クリアしているかどうか
		/// </summary>
		public bool IsClear {
			get {
				// Reaching the threshold exactly counts as cleared, so a zero threshold makes a
				// dungeon cleared even with 0 points.
				return kouken_point >= clear_kouken_point;
			}
		}
		
		/// <summary>
		/// クリアステータスを取得する
		/// </summary>
		public def.DungeonClearStatus ClearStatus {
			get {
				float percent = Percent;
				
				// A zero percent, caused either by zero points or by a zero threshold, gives
				// NotClear before IsClear is checked. So 50 of 200 gives Clear, and 200 of 200
				// gives Complete.
				if ( percent == 0.0f ) 
					return def.DungeonClearStatus.NotClear;
				
				if ( IsClear ) 
					return def.DungeonClearStatus.Complete;
				
				return def.DungeonClearStatus.Clear;
			}
		}
	}
}
