namespace send
{
	/// <summary>
	/// 依頼の受注
	/// </summary>
	public class send_QuestStart : SendBase
	{
		public int mst_quest_id;
	}
}
