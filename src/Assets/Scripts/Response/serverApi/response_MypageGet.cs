/*
 * My page summary: counts, an update flag, and the server's current datetime as text.
 */
using System;

namespace response
{
	[Serializable]
	public class response_MypageGet : response.ResponseBase 
	{
		public int can_clear_quest_count;
		public int not_read;
		public int information_update_flg;
		public string current_datetime;
	}
}
