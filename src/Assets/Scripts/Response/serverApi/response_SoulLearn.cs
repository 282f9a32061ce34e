/*
 * Serializable reply with a soul_result and the updated stacks. soul_result, also used by
 * response_SoulForget, reports its status as text.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_SoulLearn : response.ResponseBase
	{
		public	soul_result			soul_result;						// 入魂・昇魂結果
		public	CharacterStack		trn_character_stack;				// キャラスタック
		public	PlayerUnitStack		trn_player_unit;					// 冒険者スタック
	}

	[Serializable]
	public class soul_result
	{
		public string status;											// 1:成功
	}
}
