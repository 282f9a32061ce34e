/*
 * Shortcut finish uses the same dungeon_result shape as a normal finish. IsSeasonChange reads only
 * the first entry, so the array must not be empty.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_DungeonShortcutFinish : response.ResponseBase
	{
		public	dungeon_result[]  dungeon_result;

		public bool IsSeasonChange
		{
			get
			{
				var result = dungeon_result[0];
				if (result == null) return false;
				var kouken = result.kouken;
				if (kouken == null) return false;
				if (string.IsNullOrEmpty(kouken.season_change_flg)) return false;
				return int.Parse(kouken.season_change_flg).ToBool();
			}
		}
	}
}
