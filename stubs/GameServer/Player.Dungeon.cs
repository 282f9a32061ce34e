// Stand-in of the game's server: the parties out in a dungeon (each run is decided when it starts).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Player
	{
		// 出撃中の部隊: trn_party_id → 出撃
		public Dictionary<string, DungeonRun> runs = new Dictionary<string, DungeonRun>();
		// 部隊の最新の遠征記録 (dungeon/start の dungeon_log[0]). 帰還後も dungeon/retry に残す
		public Dictionary<string, JsonObject> logs = new Dictionary<string, JsonObject>();
	}

	public class DungeonRun
	{
		public long trn_party_id;
		public long mst_dungeon_id;
		// 隊員の trn_character_stack_id
		public List<long> members = new List<long>();
		public bool wiped;
		public int gold;
		// 隊員一人あたりの経験値
		public int exp;
		public int kouken;
		public List<long> items = new List<long>();
		public List<long> captures = new List<long>();
	}
}
