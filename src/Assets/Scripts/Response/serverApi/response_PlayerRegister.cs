/*
 * Registration response. PlayerEntryResult returns the new login ID, the app and master versions,
 * the player record, the parties as a plain array, change sets for characters and units, and a
 * character book record.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_PlayerRegister : response.ResponseBase 
	{
		public	PlayerEntryResult       player_entry_result;			// player_entry_result
	}

	[Serializable]
	public class PlayerEntryResult
	{
		public	string			    login_id;		            // ログインID
		public	string			    appli_version;	            // アプリケーションのバージョン
		public	string			    mst_version;	            // マスタのバージョン
		public	trn_Player		    trn_player;		            // playerの情報
	    public	trn_Party[]			trn_party;		            // ユーザーのパーティ情報
        public  CharacterStack		trn_character_stack;     	// キャラクターストック
        public	PlayerUnitStack	    trn_player_unit;            // 冒険者パーティ
		public	trn_CharacterBook trn_character_book;	        // キャラ図鑑
	}
}
