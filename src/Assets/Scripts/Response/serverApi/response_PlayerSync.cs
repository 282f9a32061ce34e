/*
 * Sync response. SyncData has every field of Reward with the same names and types, plus
 * trn_boltac_shop, trn_party and trn_royal_shop. It is a separate class that does not derive from
 * Reward, so code that takes a Reward cannot take it directly. Each field is a change set or a
 * single record for one player table.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_PlayerSync : response.ResponseBase 
	{
		public SyncData sync_data;
	}

	[Serializable]
	public class SyncData
	{
		public	AccessoryStack      trn_accessory_stack;                        // アクセサリスタック
	    public	BoltacShop			trn_boltac_shop;                            // ボルタック商店
	    public	trn_CharacterBook   trn_character_book;                         // キャラ図鑑
	    public	CharacterStack      trn_character_stack;                        // キャラスタック
	    public	DungeonReleaseStack trn_dungeon_release;                        // ダンジョン開放スタック
	    public	GuardStack			trn_guard_stack;                            // 盾スタック
	    public	ItemStack			trn_item_stack;                             // アイテムスタック
	    public	JewelStack			trn_jewel_stack;                            // ジュエルスタック
	    /// <summary>
	    /// Here parties come as a PartyStack change set, whereas login and registration deliver a
	    /// plain trn_Party array.
	    /// </summary>
	    public	PartyStack			trn_party;                                  // 冒険者パーティ
	    public	trn_Player			trn_player;                                 // ユーザー情報
	    public	PlayerUnitStack		trn_player_unit;                            // 冒険者スタック
	    public	RoyalShop			trn_royal_shop;                             // ロイヤル商店
	    public	SeedStack			trn_seed_stack;                             // シードスタック
	    public	SummonSeries		trn_summon_series;                          // ガチャ天井カウント
	    public	TicketStack			trn_ticket_stack;                           // チケットスタック
	    public	TrainingStoneStack	trn_training_stone_stack;                   // 鍛錬石スタック
		public	WeaponStack			trn_weapon_stack;                           // 武器スタック
	}
}
