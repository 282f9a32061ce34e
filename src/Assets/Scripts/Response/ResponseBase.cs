/*
 * Base class for API responses. IsError is true only when message has non-empty text, and code is
 * not checked. IsRelogin is true for any non-empty relogin_flg, including "0".
 */
using UnityEngine;
using response;

namespace response
{
	[System.Serializable]
	public class ResponseBase 
	{
		public	trn.trn_Player trn_player;
		public	ResponseMessage	message;
		public string store_url = null;
		public string appli_version = null;
		public string relogin_flg = null;

		public bool		IsError 
		{get{return message != null && !string.IsNullOrEmpty(message.message);}}
		public bool		IsRelogin
		{get{return !string.IsNullOrEmpty(relogin_flg);}}
	}

	[System.Serializable]
	public class ResponseMessage
	{
		public	string	message;				// メッセージ
		public	int		code;					// エラーコード
	}
}
