namespace def
{
	/// <summary>
	/// 依頼の状態 (trn_quest.clear_flg)
	/// </summary>
	public enum QuestStatus
	{
		/// <summary>
		/// Values are cast from clear_flg, so Progress must stay 0 and the order must stay fixed.
		/// </summary>
		Progress,
		Complete,
		None
	}

	/// <summary>
	/// 依頼の種類 (mst_quest.open_type)
	/// </summary>
	public enum QuestType
	{
		/// <summary>
		/// Starts at 1 so the members match open_type values.
		/// </summary>
		Daily = 1,
		Weekly,
		DayOfTheWeek,
		Limit,
		Special
	}
}
