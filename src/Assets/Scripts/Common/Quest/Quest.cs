/*
 * Holds one quest entry: id, title, description, reward text, clear flag, open type and icon. The
 * parameterless constructor fills in empty strings and zeros. The DataRow constructor reads only
 * the columns that are present, so there a missing text column stays null instead of empty.
 */
using UnityEngine;
using System.Data;

namespace common {
	/// <summary>
	/// 依頼
	/// </summary>
	public class Quest {
		/// <summary>
		/// 依頼ID
		/// </summary>
		public int mst_quest_id;
		/// <summary>
		/// タイトル
		/// </summary>
		public string title;
		/// <summary>
		/// 説明
		/// </summary>
		public string description;
		/// <summary>
		/// 報酬テキスト
		/// </summary>
		public string reward_text;
		public int clear_flag;
		/// <summary>
		/// 開放状態(0:or1>, 2:開放条件あり)
		/// </summary>
		public int open_type;
		public int icon;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Quest() {
			mst_quest_id = 0;
			title = string.Empty;
			description = string.Empty;
			reward_text = string.Empty;
			clear_flag = 0;
			open_type = 0;
			icon = 0;
		}
		/// <summary>
		/// Each numeric column is parsed with int.Parse, so a column that is present but blank
		/// throws FormatException.
		/// </summary>
		public Quest( DataRow dr ) {
			if ( dr.ContainsKey( "mst_quest_id" ) ) { mst_quest_id = int.Parse( dr["mst_quest_id"].ToString() ); }
			if ( dr.ContainsKey( "title" ) ) { title = dr["title"].ToString(); }
			if ( dr.ContainsKey( "description" ) ) { description = dr["description"].ToString(); }
			if ( dr.ContainsKey( "reward_text" ) ) { reward_text = dr["reward_text"].ToString(); }
			if ( dr.ContainsKey( "clear_flag" ) ) { clear_flag = int.Parse( dr["clear_flag"].ToString() ); }
			if ( dr.ContainsKey( "open_type" ) ) { open_type = int.Parse( dr["open_type"].ToString() ); }
			if ( dr.ContainsKey( "icon" ) ) { icon = int.Parse( dr["icon"].ToString() ); }
		}
	}
}
