/*
 * Giving up returns only character and party change sets, with no reward data.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_DungeonGiveup : response.ResponseBase 
	{
		public	CharacterStack trn_character_stack;				// キャラクターストック
		public	PartyStack     trn_party;			            // 冒険者パーティ
	}
}
