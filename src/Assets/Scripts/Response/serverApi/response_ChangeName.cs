/*
 * Name change response. Its only payload is the result_flg string inside
 * player_name_update_result.
 */
using System;

namespace response
{
	[Serializable]
	public class response_ChangeName : response.ResponseBase {
		public player_name_update_result	player_name_update_result;

	}



	[Serializable]
	public class player_name_update_result
	{

		public	string		result_flg;// 戻りフラグ
	}
}
