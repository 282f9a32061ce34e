/*
 * Master data response holding one array per master table, each typed with its mst class. Field
 * names follow the table names; for example mst_weapon matches the table that mst_Weapon writes
 * to. Each mst_Weapon element exposes InsertDatabase and InsertValues for storing it locally. The
 * response adds no lookup or validation, so an omitted table is simply an unset field.
 */
using System;
using mst;

namespace response
{
	[Serializable]
	public class response_MasterGet : response.ResponseBase 
	{
		public	mst_Accessory[]		mst_accessory;                  
	    public  mst_AssetBundle[]	mst_asset_bundle;
	    public  mst_BoltacShop[]	mst_boltac_shop;
	    public  mst_Character[] 	mst_character;
	    public  mst_ClassSkill[]    mst_class_skill;
	    public  mst_CompositeSkill[] mst_composite_skill;
	    public  mst_CompositeSkillLot[] mst_composite_skill_lot;
	    public  mst_CostRate[]      mst_cost_rate;
	    public  mst_Dungeon[]		mst_dungeon;
	    public	mst_DungeonLogText[] mst_dungeon_log_text;
	    public mst_DungeonSeries[]  mst_dungeon_series;
	    public mst_Enchant[]		mst_enchant;
	    public mst_Guard[]			mst_guard;
	    public mst_Item[]			mst_item;
	    public mst_Jewel[]			mst_jewel;
	    public mst_Level[]			mst_level;
	    public mst_Monster[] 		mst_monster;
	    public mst_Navigator[] 		mst_navigator;
	    public mst_NavigatorWords[] mst_navigator_words;
	    public mst_Organization[]	mst_organization;
	    public mst_Portable[]		mst_portable;
	    public mst_Product[]		mst_product;
	    public mst_Quest[]			mst_quest;
	    public mst_Revival[]		mst_revival;
	    public mst_RoyalShop[]		mst_royal_shop;
	    public mst_Seed[]			mst_seed;
	    public mst_SoulForget[]		mst_soul_forget;
	    public mst_SoulLearn[]		mst_soul_learn;
	    public mst_SummonSeries[]   mst_summon_series;
	    public mst_Thought[]		mst_thought;
	    public mst_Ticket[]			mst_ticket;
	    public mst_Training[]		mst_training;
	    public mst_TrainingStone[]	mst_training_stone;
	    public mst_Weapon[]			mst_weapon;
	}
}
