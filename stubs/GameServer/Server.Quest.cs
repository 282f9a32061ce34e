// Stand-in of the game's server: quests (inquire, start, destroy, reward).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// 依頼の報酬 (mst_quest の reward_text のとおり): mst_quest_id → 種類, マスタID (通貨は 0), 数
		private static readonly Dictionary<long, (string kind, long mstId, int count)> QuestRewards = new Dictionary<long, (string, long, int)>
		{
			[1] = ("game_coin", 0, 500),
			[2] = ("item", 40001, 3),
			[3] = ("game_coin", 0, 300),
			[4] = ("item", 40002, 2),
			[5] = ("ticket", 1, 1),
			[6] = ("adventure_point", 0, 100),
			[7] = ("training_stone", 1, 2),
			[8] = ("jewel", 1, 1),
			[9] = ("seed", 1, 1),
			[10] = ("ticket", 2, 1),
			[11] = ("free_rg", 0, 1),
			[12] = ("training_stone", 3, 1),
		};
		private static readonly string[] RewardStacks = { "trn_accessory_stack", "trn_character_stack", "trn_dungeon_release", "trn_guard_stack", "trn_item_stack", "trn_jewel_stack", "trn_player_unit", "trn_seed_stack", "trn_summon_series", "trn_ticket_stack", "trn_training_stone_stack", "trn_weapon_stack" };

		// 受注してから部隊がどれか帰還した依頼は達成 (1)
		private static void QuestUpdate(Player player)
		{
			foreach (KeyValuePair<string, int> pair in player.quest_returns)
			{
				if (player.returns > pair.Value)
				{
					player.quests[pair.Key] = 1;
				}
			}
		}

		private static JsonObject QuestRow(Player player, string id)
		{
			int flag;
			return new JsonObject { ["mst_quest_id"] = long.Parse(id), ["clear_flg"] = player.quests.TryGetValue(id, out flag) ? flag : 2 };
		}

		// 報酬を渡す: 通貨は trn_player に足し, 物はそのスタックの行に数を足す (無ければ作る)
		private static JsonObject Give(Player player, string kind, long mstId, int count)
		{
			if (mstId == 0)
			{
				player.trn_player[kind] = (int)player.trn_player[kind] + count;
				return null;
			}
			string table = "trn_" + kind + "_stack";
			string column = kind == "ticket" ? "free_count" : "count";
			JsonObject row = player.Find(table, mstId, "mst_" + kind + "_id");
			if (row == null)
			{
				row = new JsonObject { ["id"] = player.NewId(), ["mst_" + kind + "_id"] = mstId, [column] = 0 };
				player.Rows(table).Add(row);
			}
			row[column] = (int)row[column] + count;
			return row;
		}

		[Api("questinquire/inquire")]
		private object QuestInquire(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			QuestUpdate(player);
			IEnumerable<long> ids = Master.Table("mst_quest").Select(row => (long)row["id"]).Where(id => !player.quest_rewarded.Contains(id));
			return new { trn_quest = ids.Select(id => QuestRow(player, id.ToString())).ToArray() };
		}

		[Api("queststart/start")]
		private object QuestStart(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			string id = form["mst_quest_id"];
			if (!QuestRewards.ContainsKey(long.Parse(id)) || player.quest_rewarded.Contains(long.Parse(id)) || player.quests.ContainsKey(id))
			{
				return Error("この依頼は受注できません", 200);
			}
			if (player.quests.Count >= (int)player.trn_player["max_quest_order_number"])
			{
				return Error("一度に受けられる依頼を超えています", 201);
			}
			player.quests[id] = 0;
			player.quest_returns[id] = player.returns;
			return new { trn_quest = QuestRow(player, id) };
		}

		[Api("questdestroy/destroy")]
		private object QuestDestroy(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			string id = form["mst_quest_id"];
			if (!player.quests.ContainsKey(id))
			{
				return Error("受注していない依頼です", 202);
			}
			player.quests.Remove(id);
			player.quest_returns.Remove(id);
			return new { trn_quest = QuestRow(player, id) };
		}

		[Api("questreward/reward")]
		private object QuestReward(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			QuestUpdate(player);
			string id = form["mst_quest_id"];
			JsonObject quest = QuestRow(player, id);
			if ((int)quest["clear_flg"] != 1)
			{
				return Error("まだ達成していない依頼です", 203);
			}
			player.quests.Remove(id);
			player.quest_returns.Remove(id);
			player.quest_rewarded.Add(long.Parse(id));

			(string kind, long mstId, int count) = QuestRewards[long.Parse(id)];
			JsonObject row = Give(player, kind, mstId, count);
			JsonObject reward = new JsonObject();
			foreach (string table in RewardStacks)
			{
				reward[table] = Stack();
			}
			if (row != null)
			{
				reward["trn_" + kind + "_stack"] = Stack(null, new[] { row });
			}
			reward["trn_character_book"] = Book(player);
			reward["trn_player"] = player.trn_player.DeepClone();
			return new { trn_quest = quest, reward = reward, trn_player = player.trn_player };
		}
	}
}
