/*
 * Debug item creation response. Unlike most responses, its stack fields hold single trn records
 * rather than add/update/delete wrappers.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_DebugItemMaking : response.ResponseBase 
	{
		public	trn_WeaponStack		trn_weapon_stack;					// 武器スタック
		public	trn_GuardStack      trn_guard_stack;                    // 盾スタック
		public	trn_AccessoryStack  trn_accessory_stack;                // アクセサリスタック
		public	trn_ItemStack       trn_item_stack;                     // アイテムスタック
	}
}
