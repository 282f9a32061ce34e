using trn;
using UnityEngine;

namespace response
{
	[SerializeField]
	public class response_PlayerPartyWait : response.ResponseBase 
	{
		public PartyStack trn_party;
	}
}
