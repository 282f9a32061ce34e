/*
 * Equipment change response. The affected unit arrives as a single update inside
 * trn_player_unit_set, while the equipment stacks come as full add/update/delete change sets.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_ChangeEquipment : response.ResponseBase 
	{
		public	trn_player_unit_set     trn_player_unit;        // 冒険者パーティ
		public	WeaponStack             trn_weapon_stack;       // 武器スタック
	    public	GuardStack              trn_guard_stack;        // 防具スタック
	    public	AccessoryStack          trn_accessory_stack;    // アクセサリスタック
	}

    [Serializable]
    public class trn_player_unit_set
    {
        public	trn_PlayerUnit update;								// 変更
    }
}
