namespace send
{
	/// <summary>
	/// 依頼の破棄
	/// </summary>
	public class send_QuestDestroy : SendBase
	{
		public int mst_quest_id;
	}
}
