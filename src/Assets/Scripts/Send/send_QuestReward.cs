namespace send
{
	/// <summary>
	/// 依頼の報酬受け取り
	/// </summary>
	public class send_QuestReward : SendBase
	{
		public int mst_quest_id;
	}
}
