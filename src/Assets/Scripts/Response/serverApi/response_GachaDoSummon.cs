/*
 * Summon response. door lists the doors used as an int array, followed by change sets for the
 * characters, units, summon series, tickets and weapons that the summon produced.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_GachaDoSummon : response.ResponseBase 
	{
		public	int[]		door;									// ガチャした扉
		public	trn_CharacterBook   trn_character_book;             // キャラ図鑑
	    public	CharacterStack      trn_character_stack;            // キャラスタック
	    public	PlayerUnitStack     trn_player_unit;                // 冒険者スタック
	    public	SummonSeries        trn_summon_series;              // ガチャ天井カウント
	    public	TicketStack         trn_ticket_stack;               // チケットスタック
	    public	WeaponStack         trn_weapon_stack;               // 武器スタック
	}
}
