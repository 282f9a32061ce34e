/*
 * Change-over response that returns a password string wrapped in trn_change_over.
 */
using System;

namespace response
{
	[Serializable]
	public class response_PlayerChangeOver : response.ResponseBase 
	{
		public	trn_ChangeOver trn_change_over;
	}

	[Serializable]
	public class trn_ChangeOver
	{
		public	string	password;
	}
}
