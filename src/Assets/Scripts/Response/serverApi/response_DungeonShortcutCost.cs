/*
 * Gives the shortcut cost and its discount as plain integers.
 */
using System;

namespace response
{
	[Serializable]
	public class response_DungeonShortcutCost : response.ResponseBase
	{
		public	int		cost;							// ショートカットにかかる料金
		public	int		discount;						// 割引額
	}
}
