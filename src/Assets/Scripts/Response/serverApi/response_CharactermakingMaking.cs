/*
 * Character creation response, followed by the add/update/delete wrapper classes that the whole
 * response namespace shares. Each wrapper holds three arrays of one trn record type: rows to add,
 * rows to update and rows to delete. Responses declare only the wrappers they need. Reward,
 * SyncData and LoginResult reuse the same classes, so a handler written for one wrapper type works
 * wherever that type appears.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_CharactermakingMaking : response.ResponseBase {
		public	CharacterStack		trn_character_stack;        // キャラスタック
		public	PlayerUnitStack     trn_player_unit;            // 冒険者スタック
		public	trn_CharacterBook   trn_character_book;         // キャラ図鑑
	}

    /// <summary>
    /// Every wrapper below follows this pattern. Treat add, update and delete as independent lists,
    /// because a single payload can fill any combination of them.
    /// </summary>
    [Serializable]
    public class WeaponStack
    {
        public trn_WeaponStack[] add;
        public trn_WeaponStack[] update;
        public trn_WeaponStack[] delete;
    }
    [Serializable]
    public class GuardStack
    {
        public trn_GuardStack[] add;
        public trn_GuardStack[] update;
        public trn_GuardStack[] delete;
    }
    [Serializable]
    public class AccessoryStack
    {
        public trn_AccessoryStack[] add;
        public trn_AccessoryStack[] update;
        public trn_AccessoryStack[] delete;
    }
    [Serializable]
    public class ItemStack
    {
        public trn_ItemStack[] add;
        public trn_ItemStack[] update;
        public trn_ItemStack[] delete;
    }

    [Serializable]
    public class BoltacShop
    {
        public trn_BoltacShop[] add;
        public trn_BoltacShop[] update;
        public trn_BoltacShop[] delete;
    }
    
    [Serializable]
    public class RoyalShop
    {
        public trn_RoyalShop[] add;
        public trn_RoyalShop[] update;
        public trn_RoyalShop[] delete;
    }
    
    [Serializable]
    public class JewelStack
    {
        public trn_JewelStack[] add;
        public trn_JewelStack[] update;
        public trn_JewelStack[] delete;
    }
    [Serializable]
    public class SeedStack
    {
        public trn_SeedStack[] add;
        public trn_SeedStack[] update;
        public trn_SeedStack[] delete;
    }
    [Serializable]
    public class TrainingStoneStack
    {
        public trn_TrainingStoneStack[] add;
        public trn_TrainingStoneStack[] update;
        public trn_TrainingStoneStack[] delete;
    }

    [Serializable]
    public class CharacterStack
    {
        public trn_CharacterStack[] add;
        public trn_CharacterStack[] update;
        public trn_CharacterStack[] delete;
    }
    /// <summary>
    /// Holds arrays of trn_PlayerUnit. ChangeEquipment uses trn_player_unit_set instead, which
    /// carries a single update object and no arrays.
    /// </summary>
    [Serializable]
    public class PlayerUnitStack
    {
        public trn_PlayerUnit[] add;
        public trn_PlayerUnit[] update;
        public trn_PlayerUnit[] delete;
    }
    /// <summary>
    /// DungeonGiveup, PlayerPartyWait and SyncData use this for party changes. LoginResult and
    /// PlayerEntryResult carry parties as a plain trn_Party array instead.
    /// </summary>
    [Serializable]
    public class PartyStack
    {
        public trn_Party[] add;
        public trn_Party[] update;
        public trn_Party[] delete;
    }
    [Serializable]
    public class SummonSeries
    {
        public trn_SummonSeries[] add;
        public trn_SummonSeries[] update;
        public trn_SummonSeries[] delete;
    }
    [Serializable]
    public class DungeonReleaseStack
    {
        public trn_DungeonRelease[] add;
        public trn_DungeonRelease[] update;
        public trn_DungeonRelease[] delete;
    }
    [Serializable]
    public class TicketStack
    {
        public trn_TicketStack[] add;
        public trn_TicketStack[] update;
        public trn_TicketStack[] delete;
    }
}
