/*
 * Enchant response made of an integer status plus change sets for jewels and for each of the three
 * equipment kinds.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_EnchantGrant : response.ResponseBase 
	{
		public	EnchantResult enchant_result;
		public	JewelStack trn_jewel_stack;
		public	WeaponStack trn_weapon_stack;
	    public	GuardStack trn_guard_stack;
	    public	AccessoryStack trn_accessory_stack;
	}

	[Serializable]
	public class EnchantResult
	{
		public int	status;									// エンチャント結果ステータス
	}
}
