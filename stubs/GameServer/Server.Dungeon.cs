// Stand-in of the game's server: sorties, the dungeon log, returns, give-up and instant return.
// A run is decided when it starts, from the dungeon's master row: floor_num * log_num entries of
// log_seconds each (battles against mst_monster rows in turn, every third a chest with an mst_item),
// wiped at the first battle when the members' levels add up to less than the dungeon's level.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// def.DungeonLogType
		private const int LogArrive = 1, LogBattle = 2, LogTreasure = 6, LogReturn = 10, LogAnnihilation = 11, LogEnd = 14;

		private static string Date(DateTime date)
		{
			return date.ToString("yyyy-MM-dd HH:mm:ss");
		}

		// 金貨 (無償から先に) と銀貨を払う. 足りなければ払わない
		private static bool Pay(Player player, int rg, int adventurePoint)
		{
			JsonObject p = player.trn_player;
			int free = Int(p["free_rg"]), charge = Int(p["charge_rg"]), ap = Int(p["adventure_point"]);
			if (free + charge < rg || ap < adventurePoint)
			{
				return false;
			}
			p["free_rg"] = Math.Max(0, free - rg);
			p["charge_rg"] = charge - Math.Max(0, rg - free);
			p["adventure_point"] = ap - adventurePoint;
			return true;
		}

		// 遠征記録の1件: 見出し (110000+種類 と 110100+種類) と本文 (mtid, s1, s2, s3)
		private static JsonObject LogEntry(int lno, int floor, int ctg, string summary, params object[][] lines)
		{
			JsonArray detail = new JsonArray();
			for (int i = 0; i < lines.Length; i++)
			{
				JsonObject line = new JsonObject { ["mtid"] = (int)lines[i][0], ["no"] = i + 1 };
				for (int s = 1; s < lines[i].Length; s++)
				{
					line["s" + s] = lines[i][s].ToString();
				}
				detail.Add(line);
			}
			JsonArray title = new JsonArray
			{
				new JsonObject { ["mtid"] = 110000 + ctg, ["s1"] = lno.ToString() },
				new JsonObject { ["mtid"] = 110100 + ctg, ["s1"] = summary },
			};
			return new JsonObject { ["lno"] = lno, ["fno"] = floor, ["ctg"] = ctg, ["tx"] = new JsonObject { ["title"] = title, ["detail"] = detail } };
		}

		// 出撃を最後まで決め, 遠征記録を作る
		private static JsonObject Play(Player player, DungeonRun run, JsonObject dungeon)
		{
			int level = Int(dungeon["level"]), seconds = Int(dungeon["log_seconds"]), logNum = Int(dungeon["log_num"]);
			int count = Int(dungeon["floor_num"]) * logNum;
			int index = Master.Table("mst_dungeon").IndexOf(dungeon);
			JsonArray monsters = Master.Table("mst_monster"), items = Master.Table("mst_item");
			List<JsonObject> members = run.members.Select(id => player.Find("trn_character_stack", id)).ToList();
			string leader = (string)members[0]["name"];
			bool weak = members.Sum(m => Int(m["level"])) < level;

			DateTime start = DateTime.Now;
			DateTime end = start.AddSeconds(count * seconds);
			JsonArray li = new JsonArray { LogEntry(1, 1, LogArrive, (string)dungeon["name"], new object[] { 100001, (string)dungeon["name"] }) };
			int battles = 0, lno = 2;
			for (; lno <= count && !run.wiped; lno++)
			{
				int floor = (lno - 1) / logNum + 1;
				if (lno % 3 == 0)
				{
					JsonObject item = (JsonObject)items[(index + run.items.Count) % items.Count];
					run.items.Add((long)item["id"]);
					li.Add(LogEntry(lno, floor, LogTreasure, (string)item["name"], new object[] { 100010 }, new object[] { 100011, leader }, new object[] { 100012, (string)item["name"] }));
					continue;
				}
				JsonObject monster = (JsonObject)monsters[(index + battles++) % monsters.Count];
				string name = (string)monster["name"];
				JsonObject entry;
				if (weak)
				{
					run.wiped = true;
					end = start.AddSeconds(lno * seconds);
					entry = LogEntry(lno, floor, LogBattle, name, new[] { new object[] { 100040, name }, new object[] { 100042, 1 }, new object[] { 100043, name, leader, 99 } }
						.Concat(members.Select(m => new object[] { 100049, (string)m["name"] })).ToArray());
				}
				else
				{
					run.gold += 100 * level;
					run.exp += 40 * level;
					string image = (string)monster["image_name"];
					if (image.StartsWith("chara_"))
					{
						run.captures.Add(long.Parse(image.Split('_')[2]));
					}
					entry = LogEntry(lno, floor, LogBattle, name, new object[] { 100040, name }, new object[] { 100042, 1 }, new object[] { 100043, leader, name, 10 * level },
						new object[] { 100050, 1, name }, new object[] { 100045 }, new object[] { 100051, 40 * level });
				}
				entry["mid1"] = (long)monster["id"];
				li.Add(entry);
			}
			int lastFloor = Int(dungeon["floor_num"]);
			if (run.wiped)
			{
				li.Add(LogEntry(lno, lastFloor, LogAnnihilation, "", new object[] { 100030 }, new object[] { 100031 }));
			}
			else
			{
				run.kouken = Int(dungeon["clear_kouken_point"]) / 2;
				li.Add(LogEntry(lno, lastFloor, LogReturn, "屯所", new object[] { 100028 }, new object[] { 100029, "屯所" }));
			}
			li.Add(LogEntry(lno + 1, lastFloor, LogEnd, "", new object[] { 190201, run.gold }, new object[] { 190202, run.exp },
				new object[] { 190203, run.wiped ? "B" : "S" }, new object[] { 190204, run.kouken }));

			return new JsonObject
			{
				["tpid"] = run.trn_party_id,
				["mdid"] = run.mst_dungeon_id,
				["sdate"] = Date(start),
				["edate"] = Date(end),
				["ddate"] = Date(start.AddSeconds(count * seconds)),
				["log_seconds"] = seconds,
				["li"] = li,
			};
		}

		[Api("dungeon/start")]
		private object DungeonStart(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			JsonObject party = player.Find("trn_party", long.Parse(form["trn_party_id"]));
			JsonObject dungeon = Master.Find("mst_dungeon", long.Parse(form["mst_dungeon_id"]));
			if (party == null || Int(party["status"]) != 1 || dungeon == null
				|| !player.Rows("trn_dungeon_release").Any(row => Int(row["mst_dungeon_id"]) == Int(dungeon["id"])))
			{
				return Error("出撃できません", 200);
			}
			DungeonRun run = new DungeonRun { trn_party_id = (long)party["id"], mst_dungeon_id = (long)dungeon["id"] };
			for (int i = 0; form.ContainsKey("trn_character_stack_ids[" + i + "]"); i++)
			{
				long id = long.Parse(form["trn_character_stack_ids[" + i + "]"]);
				if (id > 0 && player.Find("trn_character_stack", id) != null)
				{
					run.members.Add(id);
				}
			}
			if (run.members.Count == 0)
			{
				return Error("部隊に志士がいません", 201);
			}

			// 通行手形 (端末と同じく charge_count を数える)
			int tickets = Int(dungeon["sp_ticket_num"]);
			JsonObject ticket = player.Rows("trn_ticket_stack").FirstOrDefault(row => Int(row["mst_ticket_id"]) == 1);
			if (tickets > 0 && (ticket == null || Int(ticket["charge_count"]) < tickets))
			{
				return Error("通行手形が不足しています", 202);
			}
			// 携行品 (1:金貨 2:銀貨)
			int rg = 0, adventurePoint = 0;
			for (int i = 0; form.ContainsKey("mst_portable_ids[" + i + "]"); i++)
			{
				JsonObject portable = Master.Find("mst_portable", long.Parse(form["mst_portable_ids[" + i + "]"]));
				if (form["pay_types[" + i + "]"] == "1")
				{
					rg += Int(portable["price_rg"]);
				}
				else
				{
					adventurePoint += Int(portable["price_adventure_point"]);
				}
			}
			if (!Pay(player, rg, adventurePoint))
			{
				return Error("代金が不足しています", 203);
			}

			List<JsonObject> update = new List<JsonObject>(), delete = new List<JsonObject>();
			if (tickets > 0)
			{
				ticket["charge_count"] = Int(ticket["charge_count"]) - tickets;
				if (Int(ticket["charge_count"]) == 0)
				{
					player.Rows("trn_ticket_stack").Remove(ticket);
					delete.Add(ticket);
				}
				else
				{
					update.Add(ticket);
				}
			}
			player.logs[form["trn_party_id"]] = Play(player, run, dungeon);
			player.runs[form["trn_party_id"]] = run;
			party["status"] = 2;
			return new
			{
				dungeon_log = new JsonArray(player.logs[form["trn_party_id"]].DeepClone()),
				trn_ticket_stack = Stack(null, update, delete),
				trn_player = player.trn_player,
			};
		}

		[Api("dungeon/retry")]
		private object DungeonRetry(Dictionary<string, string> form)
		{
			JsonObject log;
			if (!FindPlayer(form).logs.TryGetValue(form["trn_party_id"], out log))
			{
				return Error("遠征記録がありません", 204);
			}
			return new { dungeon_log = new JsonArray(log.DeepClone()), trn_ticket_stack = Stack() };
		}

		// 帰還: 部隊を戻し, 経験値・銭貨・拾った物・攻勲点・捕縛を反映する
		private object Finish(Player player, string partyId)
		{
			DungeonRun run;
			if (!player.runs.Remove(partyId, out run))
			{
				return Error("帰還する部隊がありません", 205);
			}
			JsonObject party = player.Find("trn_party", long.Parse(partyId));
			party["status"] = 1;
			JsonObject dungeon = Master.Find("mst_dungeon", run.mst_dungeon_id);
			List<JsonObject> members = run.members.Select(id => player.Find("trn_character_stack", id)).Where(row => row != null).ToList();
			// 全滅の重さ: 戦場の難易度に部隊のレベルの合計が足りない分 (1～2 要治療, 3 以上 死亡)
			int shortfall = Int(dungeon["level"]) - members.Sum(member => Int(member["level"]));
			JsonArray levelUps = new JsonArray();
			foreach (JsonObject member in members)
			{
				if (run.wiped)
				{
					member["dead_flg"] = Math.Min(shortfall, 3);
					continue;
				}
				int before = Int(member["level"]), level = before, exp = Int(member["exp"]) + run.exp;
				while (LevelExp(level + 1) > 0 && exp >= LevelExp(level + 1))
				{
					level++;
				}
				member["exp"] = exp;
				member["level"] = level;
				member["next_exp"] = LevelExp(level + 1);
				if (level > before)
				{
					levelUps.Add(new JsonObject { ["trn_character_stack_id"] = member["id"].ToString(), ["before_level"] = before.ToString(), ["current_level"] = level.ToString() });
				}
			}
			player.trn_player["game_coin"] = Int(player.trn_player["game_coin"]) + run.gold;

			List<JsonObject> items = new List<JsonObject>();
			foreach (long itemId in run.items)
			{
				JsonObject row = player.Rows("trn_item_stack").FirstOrDefault(r => Int(r["mst_item_id"]) == itemId);
				if (row == null)
				{
					row = new JsonObject { ["id"] = player.NewId(), ["mst_item_id"] = itemId, ["count"] = 0, ["isLock"] = 0 };
					player.Rows("trn_item_stack").Add(row);
				}
				row["count"] = Int(row["count"]) + 1;
				if (!items.Contains(row))
				{
					items.Add(row);
				}
			}

			string key = run.mst_dungeon_id.ToString();
			player.kouken[key] = (player.kouken.ContainsKey(key) ? player.kouken[key] : 0) + run.kouken;

			// 戻ってきたら同じシリーズの次の戦場を開放する
			List<JsonObject> released = new List<JsonObject>();
			JsonObject next = Master.Table("mst_dungeon").Cast<JsonObject>().SkipWhile(row => row != dungeon).Skip(1).FirstOrDefault();
			if (!run.wiped && next != null && Int(next["series_id"]) == Int(dungeon["series_id"])
				&& !player.Rows("trn_dungeon_release").Any(row => Int(row["mst_dungeon_id"]) == Int(next["id"])))
			{
				JsonObject release = new JsonObject { ["id"] = player.NewId(), ["mst_dungeon_id"] = next["id"].DeepClone(), ["start_datetime"] = Now, ["end_datetime"] = "2100-01-01 00:00:00" };
				player.Rows("trn_dungeon_release").Add(release);
				released.Add(release);
			}

			List<JsonObject> captures = new List<JsonObject>();
			foreach (long mstCharacterId in run.captures)
			{
				JsonObject chara = Master.Find("mst_character", mstCharacterId);
				captures.Add(new JsonObject { ["trn_hobaku_id"] = player.NewId().ToString(), ["mst_character_id"] = mstCharacterId.ToString(), ["words"] = "見事な腕前だ。話を聞こうではないか。", ["name"] = chara["name"].DeepClone(), ["state"] = "0" });
			}
			player.captures.AddRange(captures);
			player.returns++;

			JsonObject result = new JsonObject
			{
				["trn_player"] = player.trn_player.DeepClone(),
				["trn_party"] = party.DeepClone(),
				["party_character"] = Stack(null, members),
				["result_data"] = new JsonObject
				{
					["reason_no"] = run.wiped ? "2" : "1",
					["result_rank"] = run.wiped ? "B" : "S",
					["sum_gold"] = run.gold.ToString(),
					["sum_exp"] = run.exp.ToString(),
					["level_up_list"] = levelUps,
				},
				["kouken"] = new JsonObject
				{
					["get_kouken_point"] = run.kouken.ToString(),
					["kouken_point"] = player.kouken.Values.Sum().ToString(),
					["beginner_flg"] = Beginner(player) ? 1 : 0,
					["season_change_flg"] = "0",
					["trn_dungeon_kouken"] = new JsonObject { ["mst_dungeon_id"] = run.mst_dungeon_id, ["kouken_point"] = player.kouken[key] },
				},
				["drop_item_string"] = string.Join("、", run.items.Select(id => (string)Master.Find("mst_item", id)["name"])),
				["capture_stack"] = new JsonObject { ["add"] = Clone(captures) },
				["trn_character_book"] = new JsonObject { ["id"] = new JsonArray() },
				["trn_item_stack"] = Stack(null, items),
				["trn_dungeon_release"] = Stack(released),
			};
			foreach (string stack in new[] { "trn_accessory_stack", "trn_character_stack", "trn_guard_stack", "trn_jewel_stack", "trn_player_unit", "trn_seed_stack", "trn_summon_series", "trn_ticket_stack", "trn_training_stone_stack", "trn_weapon_stack" })
			{
				result[stack] = Stack();
			}
			return new { dungeon_result = new JsonArray(result) };
		}

		[Api("dungeon/finish")]
		private object DungeonFinish(Dictionary<string, string> form)
		{
			return Finish(FindPlayer(form), form["trn_party_id"]);
		}

		[Api("dungeon/get_shortcut_cost")]
		private object DungeonShortcutCost(Dictionary<string, string> form)
		{
			DungeonRun run;
			if (!FindPlayer(form).runs.TryGetValue(form["trn_party_id"], out run))
			{
				return Error("出撃中ではありません", 204);
			}
			return new { cost = Int(Master.Find("mst_dungeon", run.mst_dungeon_id)["shortcut_rg"]), discount = 0 };
		}

		[Api("dungeon/shortcut_finish")]
		private object DungeonShortcutFinish(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			DungeonRun run;
			if (!player.runs.TryGetValue(form["trn_party_id"], out run))
			{
				return Error("出撃中ではありません", 204);
			}
			if (!Pay(player, Int(Master.Find("mst_dungeon", run.mst_dungeon_id)["shortcut_rg"]), 0))
			{
				return Error("金貨が不足しています", 206);
			}
			return Finish(player, form["trn_party_id"]);
		}

		[Api("dungeon/giveup")]
		private object DungeonGiveup(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			DungeonRun run;
			if (!player.runs.Remove(form["trn_party_id"], out run))
			{
				return Error("出撃中ではありません", 204);
			}
			player.logs.Remove(form["trn_party_id"]);
			JsonObject party = player.Find("trn_party", long.Parse(form["trn_party_id"]));
			party["status"] = 1;
			return new
			{
				trn_character_stack = Stack(null, run.members.Select(id => player.Find("trn_character_stack", id)).Where(row => row != null)),
				trn_party = Stack(null, new[] { party }),
			};
		}
	}
}
