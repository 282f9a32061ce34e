/*
 * Wraps Unity Analytics: each static method builds a parameter dictionary and sends one custom
 * event, for tutorial pages, dungeon starts, review ratings and store-review prompts, while
 * SetUserInfo passes a user id straight to Analytics.SetUserId.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

namespace util
{
	/// <summary>
	/// アナリティクスヘルパー
	/// </summary>
	public class AnalyticsHelper
	{
		public AnalyticsHelper()
		{
		}

		/// <summary>
		/// チュートリアル
		/// </summary>
		public static void Tutorial(int page)
		{
			string eventName = "tutorial";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			// Page 3 is sent as "step_3".
			parameters.Add("page", "step_" + page);
			Analytics.CustomEvent(eventName, parameters);
		}

		/// <summary>
		/// ユーザー情報セット
		/// </summary>
		public static void SetUserInfo(string userId)
		{
			Analytics.SetUserId(userId);
		}

		/// <summary>
		/// 探索開始
		/// </summary>
		public static void DungeonStart(Dictionary<string, int> dict)
		{
			// Only the dungeon id is checked; count, max_level, min_level and average_level are
			// read directly, so a dictionary missing any of them throws KeyNotFoundException.
			if (!dict.ContainsKey("mst_dungeon_id"))
			{
				return;
			}
			
			string eventName = "dungeon";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("mst_dungeon_id", "dungeon_" + dict["mst_dungeon_id"]);
			parameters.Add("member_count", dict["count"]);
			parameters.Add("max_level", dict["max_level"]);
			parameters.Add("min_level", dict["min_level"]);
			parameters.Add("average_level", dict["average_level"]);
			Analytics.CustomEvent(eventName, parameters);
		}

		/// <summary>
		/// アプリ内レビュー
		/// </summary>
		public static void Review(int star)
		{
			// Clamps the rating, so 0 is sent as "star_1" and 9 as "star_5".
			if (star < 1)
			{
				star = 1;
			}
			else if (star > 5)
			{
				star = 5;
			}
			
			string eventName = "review";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("rate", "star_" + star);
			Analytics.CustomEvent(eventName, parameters);
		}
		
		/// <summary>
		/// ストアレビューに誘導
		/// </summary>
		public static void ReviewToStore()
		{
			string eventName = "store_review";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			// The RuntimePlatform enum name, such as "Android".
			parameters.Add("platform", Application.platform.ToString());
			Analytics.CustomEvent(eventName, parameters);
		}
	}
}
