/*
 * Quest reward response that pairs the updated quest with a Reward of holding changes.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_QuestReward : response.ResponseBase 
	{
		public	trn_Quest trn_quest;							// 更新されたクエストの情報
		public	Reward reward;
	}
}
