namespace def
{
	/// <summary>
	/// 報酬の種類 (サーバーの reward_type。通貨以外は mst_ テーブル名の一部)
	/// </summary>
	public enum RewardType
	{
		/// <summary>
		/// Numbered from 1 in the server's order, so do not reorder or insert members.
		/// </summary>
		rg = 1,
		adventure_point,
		game_coin,
		character,
		weapon,
		guard,
		accessory,
		item,
		jewel,
		seed,
		training_stone,
		ticket,
		dungeon
	}
}
