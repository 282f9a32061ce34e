/*
 * Login response. LoginResult bundles the master update keys, versions, token, server time,
 * parties, the dungeon release change set and the continuous login bonus details.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_PlayerLogin : response.ResponseBase 
	{
		public	LoginResult login_result;
	}

	[Serializable]
	public class LoginResult
	{
		public	string[]	mst_key;			                // マスタ更新情報
		public	string		appli_version;		                // appli_version
		public	string		mst_version;		                // マスタバージョン
		public	string		token;				                // トークン
		public	string		current_datetime;	                // サーバーの現在時刻
		public	trn_Party[]	trn_party;			                // プレイヤーパーティ情報
		public	DungeonReleaseStack trn_dungeon_release;	    // ダンジョン開放情報
		public	ContinueLoginBonus continue_login_bonus;	    // 継続ログインボーナス情報
		public	string timelimit_dungeon_minutes;				// ダンジョンのタイムリミットの時間（残り○○分）ラグ対応
	}

	/// <summary>
	/// today and next start as null and stay null when the JSON omits them, so check both before
	/// reading. The fields in ContinueCommon likewise start at 0 or null.
	/// </summary>
	[Serializable]
	public class ContinueLoginBonus
	{
		public ContinueCommon today = null;
		public ContinueCommon next = null;
	}

	[Serializable]
	public class ContinueCommon
	{
		public	int continue_days = 0;							// 継続日数
		public	string image_name = null;						// 達成画像
		public	ContinueReward[] reward = null;					// 報酬	
	}
	[Serializable]
	public class ContinueReward
	{
		public	int reward_type = 0;							// 報酬種別
		public	int sub_id = 0;									// サブID
		public	int value = 0;									// 値
	}
}
