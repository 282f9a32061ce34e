/*
 * Quest inquiry response that returns an array of trn_Quest records.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_QuestInquire : response.ResponseBase 
	{
		public trn_Quest[]	trn_quest;
	}
}
