namespace def
{
	/// <summary>
	/// 装備品・アイテムの種類 (小文字にするとテーブル名の一部)
	/// </summary>
	public enum GoodsType
	{
		Weapon,
		Guard,
		Accessory,
		Item
	}

	/// <summary>
	/// 補給品の種類 (テーブル名の一部)
	/// </summary>
	public enum SupplyType
	{
		jewel,
		seed,
		training_stone,
		ticket
	}

	/// <summary>
	/// 装備部位 (Head..Foot は mst_guard.type)
	/// </summary>
	public enum EquipmentType
	{
		/// <summary>
		/// Weapon is 0. Head through Foot are 1 to 5 as in mst_guard.type, and Accessory follows at
		/// 6.
		/// </summary>
		Weapon = 0,
		Head = 1,
		Arm,
		Body,
		Leg,
		Foot,
		Accessory
	}

	/// <summary>
	/// 鍛錬石の種類 (mst_training_stone.kind)
	/// </summary>
	public enum TrainingStoneKind
	{
		/// <summary>
		/// Starts at 1 to match mst_training_stone.kind.
		/// </summary>
		normal = 1
	}

	/// <summary>
	/// 強化の種類
	/// </summary>
	public enum StrengtheningType
	{
		Enchant,
		Blacksmith
	}

	/// <summary>
	/// 鍛冶の種類 (選択ボタンの番号)
	/// </summary>
	public enum BlacksmithType
	{
		/// <summary>
		/// Upgrade is 0 and LimitBreak is 1.
		/// </summary>
		Upgrade,
		LimitBreak
	}

	/// <summary>
	/// 死亡状態 (trn_character_stack.dead_flg)
	/// </summary>
	public enum DeadFlg
	{
		/// <summary>
		/// Alive is 0 and Dead is 1, the stored dead_flg values.
		/// </summary>
		Alive,
		Dead
	}
}
