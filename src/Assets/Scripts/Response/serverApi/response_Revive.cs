/*
 * Serializable reply with a revive result and the updated character and equipment stacks. dead_flg
 * is text, so compare it with "0" rather than 0.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_Revive : response.ResponseBase
	{
		public	character_revive_result	character_revive_result;		// 施術結果
		public	CharacterStack		trn_character_stack;				// キャラスタック
		public	WeaponStack			trn_weapon_stack;					// 武器スタック
		public	GuardStack			trn_guard_stack;					// 盾スタック
		public	AccessoryStack		trn_accessory_stack;				// アクセサリスタック
	}

	[Serializable]
	public class character_revive_result
	{
		public string dead_flg;											// 0:成功
	}
}
