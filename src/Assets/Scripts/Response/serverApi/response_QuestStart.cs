/*
 * Quest start response that returns the single updated trn_Quest record.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_QuestStart : response.ResponseBase 
	{
		public trn_Quest	trn_quest;							// 更新されたクエストの情報
	}
}
