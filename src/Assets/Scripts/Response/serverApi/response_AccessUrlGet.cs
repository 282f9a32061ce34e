/*
 * Response that returns a set of server base addresses (web, game, resource, site, store) together
 * with the session identifiers.
 */
using System;

namespace response
{
	[Serializable]
	public class response_AccessUrlGet : response.ResponseBase 
	{
		public AccessUrl access_url;
		public SessionData session_data;
	}

	[Serializable]
	public class AccessUrl
	{
		public string web;
		public string game;
		public string resource;
		public string site;
		public string store;
	}

	[Serializable]
	public class SessionData
	{
		public string session_id;
		public string ValidateUniqId;
	}
}
