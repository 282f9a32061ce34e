/*
 * Enumerations shared by the game screens: currency kinds, sort-dialog presets, navigator places
 * and line conditions, asset bundle kinds and rarities. Where a summary names a table column, the
 * enum's numbers mirror that column's stored values. This is why NavigatorPlace and
 * NavigatorContent start at 1 and count up.
 */
namespace def
{
	/// <summary>
	/// 通貨の種類
	/// </summary>
	public enum CoinType
	{
		rg,
		adventure_point,
		game_coin
	}

	/// <summary>
	/// ソートダイアログの項目セット
	/// </summary>
	public enum SortPreset
	{
		Character,
		PictureBook,
		TrnGoods,
		MstGoods,
		TrnWeapons,
		MstWeapons,
		TrnGoodsEquip,
		TrnWeaponsEquip
	}

	/// <summary>
	/// ナビの場所 (mst_navigator_words.place)
	/// </summary>
	public enum NavigatorPlace
	{
		Start = 1,
		MyPage,
		Party,
		Beginner1,
		Beginner2,
		Beginner3,
		Beginner4,
		Beginner5,
		Beginner6,
		GachaShop,
		Shop,
		Temple,
		Quest
	}

	/// <summary>
	/// ナビのセリフの条件 (mst_navigator_words.content)
	/// </summary>
	public enum NavigatorContent
	{
		Normal = 1,
		ReturnSingle,
		ReturnMulti,
		AbnormalMember,
		Present,
		Comeback,
		Continuation,
		PartyMember,
		NotPartyMemberCharacterStack,
		NotCharacterStack,
		WordsMe,
		WordsOther,
		NaviSkill,
		NotNaviSkill,
		QuestClear,
		NaviEquipment,
		NotStack,
		NaviNotEquipmentNotStack,
		NaviNotEquipmentOtherEquipment,
		EquipmentTraining,
		EquipmentTrainingMax,
		NaviDeadFlg,
		NaviLevelLess,
		NaviLevelMore,
		PartyWait,
		PartyDungeon,
		PartyReturn,
		Period,
		FirstLogin,
		Birthday
	}

	/// <summary>
	/// アセットバンドルの種類
	/// </summary>
	public enum AssetBundleType
	{
		audio,
		chara_port,
		chara_navi,
		mons,
		gacha
	}

	/// <summary>
	/// レアリティ (rare の値)
	/// </summary>
	public enum Rarity
	{
		/// <summary>
		/// The numbers match the rare column, from UC = 1 to GL = 5. Inserting a member in between
		/// would shift every later value.
		/// </summary>
		UC = 1,
		R,
		SR,
		L,
		GL
	}
}
