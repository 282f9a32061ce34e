/*
 * Independence response that returns change sets for characters, units, weapons, guards and
 * accessories in one payload.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_Independence : response.ResponseBase 
	{
		public	CharacterStack  trn_character_stack;            // キャラスタック
	    public	PlayerUnitStack	trn_player_unit;                // 冒険者スタック
	    public	WeaponStack     trn_weapon_stack;               // 武器スタック
	    public	GuardStack      trn_guard_stack;                // 盾スタック
	    public	AccessoryStack  trn_accessory_stack;            // アクセサリスタック
	}
}
