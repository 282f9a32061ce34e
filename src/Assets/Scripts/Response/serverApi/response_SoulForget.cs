/*
 * Serializable reply with a soul_result, declared in response_SoulLearn.cs, and the updated
 * character and player-unit stacks.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_SoulForget : response.ResponseBase
	{
		public	soul_result			soul_result;						// 亡魂結果
		public	CharacterStack		trn_character_stack;				// キャラスタック
		public	PlayerUnitStack		trn_player_unit;					// 冒険者スタック
	}
}
