/*
 * Bundles the changes a server call can return for the player's holdings, with one field per
 * table, most of them add/update/delete wrappers. dungeon_result and message_item_get_result
 * inherit it, so both carry these fields. trn_player and trn_character_book use trn types directly
 * instead of wrappers.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class Reward 
	{

	    public	AccessoryStack      trn_accessory_stack;            // アクセサリスタック
	    public	trn_CharacterBook   trn_character_book;             // キャラ図鑑
		public CharacterStack		trn_character_stack;			// キャラクターストック
		public DungeonReleaseStack  trn_dungeon_release;            // ダンジョン開放スタック
	    public	GuardStack          trn_guard_stack;                // 盾スタック
	    public	ItemStack           trn_item_stack;                 // アイテムスタック
	    public	JewelStack          trn_jewel_stack;                // ジュエルスタック
	    public	trn_Player          trn_player;                     // プレイヤーステータス
	    public	PlayerUnitStack     trn_player_unit;                // 冒険者スタック
	    public	SeedStack           trn_seed_stack;                 // シードスタック
	    public	SummonSeries        trn_summon_series;              // ガチャ天井カウント
	    public	TicketStack         trn_ticket_stack;               // チケットストック
	    public	TrainingStoneStack  trn_training_stone_stack;       // 鍛錬石ストック
		public	WeaponStack         trn_weapon_stack;               // 武器スタック
	}
}
