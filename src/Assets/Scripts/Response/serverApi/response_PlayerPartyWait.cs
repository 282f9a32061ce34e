/*
 * Party wait response that carries only the party change set.
 */
using System;
using trn;
using UnityEngine;

namespace response
{
	[Serializable]
	public class response_PlayerPartyWait : response.ResponseBase 
	{
		public PartyStack trn_party;
	}
}
