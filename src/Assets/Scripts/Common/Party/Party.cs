/*
 * Holds one party record parsed from a DataRow: id, name, state and slot index. Each column is
 * read only when present, and status is cast from the stored integer, so a missing column leaves
 * status at 0, outside the members 1 to 4.
 */
using UnityEngine;
using System.Data;

namespace common {
	public class Party {

		public Party(DataRow dr) {
			if ( dr.ContainsKey( "id" ) ) { id = int.Parse( dr["id"].ToString() ); }
			if ( dr.ContainsKey( "name" ) ) { name = dr["name"].ToString(); }
			if ( dr.ContainsKey( "status" ) ) { status = (Status)(int.Parse( dr["status"].ToString() )); }
			if ( dr.ContainsKey( "party_index" ) ) { party_index = int.Parse( dr["party_index"].ToString() ); }
		}


		
		/// <summary>
		/// パーティーの状態
		/// </summary>
		public enum Status {
			/// <summary>
			/// 待機中
			/// </summary>
			Wait = 1,
			/// <summary>
			/// ダンジョン中
			/// </summary>
			Dungeon = 2,
			/// <summary>
			/// 帰還中
			/// </summary>
			Return = 3, 
			/// <summary>
			/// 全滅
			/// </summary>
			Dead = 4,
		}
		
		public int id { get; set; }
		
		public string name { get; set; }
		
		public Status status;
		
		public int party_index { get; set; }
		
	}
}
