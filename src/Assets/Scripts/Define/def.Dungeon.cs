namespace def
{
	/// <summary>
	/// 戦場シリーズの種類 (mst_dungeon_series.type)
	/// </summary>
	public enum DungeonSeriesType
	{
		/// <summary>
		/// Starts at 1 to match the table values, so 0 is not a member. Special is 2.
		/// </summary>
		Normal = 1,
		Special
	}

	/// <summary>
	/// 戦場の攻略状況
	/// </summary>
	public enum DungeonClearStatus
	{
		NotClear,
		Clear,
		Complete
	}

	/// <summary>
	/// 遠征記録の種類 (local_dungeon_log_details.type)
	/// </summary>
	public enum DungeonLogType
	{
		/// <summary>
		/// Numbered 1 through 15 by position. Add new kinds only at the end, or stored log types
		/// will shift.
		/// </summary>
		Arrive = 1,
		BattleSingle,
		BattleMulti,
		TreasureNotOpen,
		TreasureTrap,
		Treasure,
		Trap,
		SomeEvent,
		Camp,
		Return,
		Annihilation,
		Inn,
		Continue,
		End,
		Portable
	}

	/// <summary>
	/// 戦場シリーズID (mst_dungeon_series.id)
	/// </summary>
	public enum SeriesID
	{
		/// <summary>
		/// 1001 is also the first entry of GameSystem.DUNGEON_SERIES_IDS.
		/// </summary>
		Shinjuku = 1001
	}
}
