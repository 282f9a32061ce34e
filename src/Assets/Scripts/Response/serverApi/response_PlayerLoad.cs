/*
 * Load response whose only added field is the login_id string.
 */
using System;

namespace response
{
	[Serializable]
	public class response_PlayerLoad : response.ResponseBase {
		public	string			login_id;
	}
}
