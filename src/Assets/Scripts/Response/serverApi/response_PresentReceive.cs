/*
 * Present receipt response: a Reward subclass that adds an integer result flag and item text.
 */
using System;

namespace response
{
	[Serializable]
	public class response_PresentReceive : response.ResponseBase 
	{
		public message_item_get_result message_item_get_result;
	}

	[Serializable]
	public class message_item_get_result : Reward
	{
		
		public	int			result_flg;
		public string		item_string;
	}
}
