/*
 * Debug response that carries only the base fields and adds nothing of its own.
 */
using System;

namespace response
{
	[Serializable]
	public class response_DebugChangePlayerData : response.ResponseBase 
	{
	}
}
