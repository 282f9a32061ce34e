/*
 * Quest destroy response that returns a single trn_Quest record.
 */
using response;
using System;

namespace response
{
	[Serializable]
	public class response_QuestDestroy : response.ResponseBase 
	{
		public	trn.trn_Quest	trn_quest;
	}
}
