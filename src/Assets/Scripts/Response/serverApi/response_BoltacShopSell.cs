/*
 * Selling returns the same four inventory change sets as buying, but no shop change set.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_BoltacShopSell : response.ResponseBase 
	{
		public	WeaponStack     trn_weapon_stack;
		public	GuardStack      trn_guard_stack;
		public	AccessoryStack  trn_accessory_stack;
		public	ItemStack       trn_item_stack;
	}
}
