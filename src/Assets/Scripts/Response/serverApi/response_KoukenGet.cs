/*
 * Kouken status response holding the player's point total, the logs and the season reward table.
 * Its helpers measure progress against the last reward tier.
 */
using System;
using trn;
using UnityEngine;

namespace response
{
	[Serializable]
	public class response_KoukenGet : response.ResponseBase 
	{
	    public	trn_DungeonKouken[]	trn_dungeon_kouken; // 騎士道ログ
	    public	int kouken_point;       // プレイヤー騎士道ポイント
	    public	int beginner_flg;       // 初心者報酬フラグ（0:未受け取り、1:受け取り済み）
	    public	KoukenSeason kouken_season;          // 騎士道ポイント報酬情報

		/// <summary>
		/// Divides kouken_point by the last reward's kouken_point; for example 150 against 300
		/// gives 0.5. An empty reward array throws.
		/// </summary>
		public float Percent
		{
			get
			{
				var index = kouken_season.reward.Length - 1;
				var max = (float) kouken_season.reward[index].kouken_point;
				return (1f * kouken_point) / max;
			}
		}

		public int MaxKoukenPoint
		{
			get
			{
				var index = kouken_season.reward.Length - 1;
				return kouken_season.reward[index].kouken_point;
			}
		}
	}

	[Serializable]
	public class KoukenSeason
	{
		[SerializeField]		private		string		start_datetime;
		[SerializeField]		private		string		end_datetime;
						public	KoukenReward[]	reward;

		/// <summary>
		/// Parses the stored text with DateTime.Parse on every access, using the current culture.
		/// Null or unparsable text throws.
		/// </summary>
		public DateTime Start_datetime
		{
			get { return DateTime.Parse(start_datetime); }
		}
		public DateTime End_datetime
		{
			get { return DateTime.Parse(end_datetime); }
		}
	}

	[Serializable]
	public class KoukenReward
	{
		public int	kouken_point;
		public string description;
	}
}
