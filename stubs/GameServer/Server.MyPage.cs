// Stand-in of the game's server: My Page.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		[Api("mypage/get")]
		private object MyPageGet(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			QuestUpdate(player);
			return new
			{
				can_clear_quest_count = player.quests.Values.Count(flag => flag == 1),
				not_read = Presents(player).Count(present => Int(present["view_flg"]) == 0),
				current_datetime = Now,
			};
		}
	}
}
