// Stand-in of the game's server: one player's state as the stand-in keeps it.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Player
	{
		public string login_id;
		public string token;
		// 引き継ぎID
		public string password;
		public string last_login_date;
		public int continue_days;
		public long next_id = 1;
		public JsonObject trn_player;
		public List<int> trn_character_book = new List<int>();
		// trn_ テーブル名 → 行 (列名はクライアントの trn_ クラスと同じ)
		public Dictionary<string, List<JsonObject>> tables = new Dictionary<string, List<JsonObject>>();
		// 依頼: mst_quest_id → clear_flg (0 進行中, 1 達成, 2 未受注)
		public Dictionary<string, int> quests = new Dictionary<string, int>();
		// 贈物・お知らせ (null は箱をまだ作っていない)
		public List<JsonObject> presents;
		// 攻勲点: mst_dungeon_id → 点
		public Dictionary<string, int> kouken = new Dictionary<string, int>();
		// 帰還で連れ帰った捕縛キャラ (trn_hobaku_id, mst_character_id, words, name, state)
		public List<JsonObject> captures = new List<JsonObject>();
		// 部隊の帰還回数
		public int returns;

		public List<JsonObject> Rows(string table)
		{
			List<JsonObject> rows;
			if (!tables.TryGetValue(table, out rows))
			{
				rows = new List<JsonObject>();
				tables[table] = rows;
			}
			return rows;
		}

		public JsonObject Find(string table, long id, string key = "id")
		{
			return Rows(table).FirstOrDefault(row => (long)row[key] == id);
		}

		public long NewId()
		{
			return next_id++;
		}
	}
}
