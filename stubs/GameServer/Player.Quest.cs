// Stand-in of the game's server: a player's quest state beside Player.quests.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Player
	{
		// 進行中の依頼: mst_quest_id → 受注した時の帰還回数
		public Dictionary<string, int> quest_returns = new Dictionary<string, int>();
		// 報酬を受け取った依頼 (一覧に出さない)
		public List<long> quest_rewarded = new List<long>();
	}
}
