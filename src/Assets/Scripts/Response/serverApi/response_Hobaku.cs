/*
 * Capture response. The result repeats the fields of getCaptureStack and adds achievement
 * payloads, string-valued player deltas and a character book record.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_Hobaku : response.ResponseBase 
	{
		public	HobakuResult		hobaku_result;
	}

	[Serializable]
	public class HobakuResult
	{
		public string trn_hobaku_id;
		public string mst_character_id;
		public string name;
		public string words;
		public string state;
		
		public HobakuAchievement achievement;
		public move_player_data move_player_data;
		public	trn_CharacterBook trn_character_book;               // キャラ図鑑
	}

	/// <summary>
	/// Unlike the wrapper classes, each achievement field is a plain array of trn records with no
	/// add/update/delete split.
	/// </summary>
	[Serializable]
	public class HobakuAchievement
	{
		public trn_CharacterStack[] character_stack;
		public trn_PlayerUnit[] trn_player_unit;
		public trn_AccessoryStack[] accessory_stack;
		public trn_GuardStack[] guard_stack;
		public trn_ItemStack[] item_stack;
		public trn_JewelStack[] jewel_stack;
		public trn_SeedStack[] seed_stack;
		public trn_SummonSeries[] summon_series;
		public trn_TrainingStoneStack[] training_stone_stack;
		public trn_WeaponStack[] weapon_stack;
	}
}
