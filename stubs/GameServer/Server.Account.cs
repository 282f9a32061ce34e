// Stand-in of the game's server: accounts (register, login, take-over), master data and player sync.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private const string AppliVersion = "1.0.0";
		private const string NoAbnormal = "0000000000000000";
		// 引き継ぎIDの文字 (クライアントは半角英数字だけ受け付ける)
		private const string PasswordLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		private static readonly string[] PartyNames = { "第一部隊", "第二部隊", "第三部隊", "第四部隊", "第五部隊", "第六部隊", "第七部隊", "第八部隊", "第九部隊", "第十部隊" };

		private static string Now
		{
			get { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }
		}

		private static JsonArray Clone(IEnumerable<JsonObject> rows)
		{
			return new JsonArray(rows.Select(row => row.DeepClone()).ToArray());
		}

		private static JsonObject Stack(IEnumerable<JsonObject> add = null, IEnumerable<JsonObject> update = null, IEnumerable<JsonObject> delete = null)
		{
			return new JsonObject
			{
				["add"] = Clone(add ?? new JsonObject[0]),
				["update"] = Clone(update ?? new JsonObject[0]),
				["delete"] = Clone(delete ?? new JsonObject[0]),
			};
		}

		private static JsonObject Book(Player player)
		{
			return new JsonObject { ["id"] = new JsonArray(player.trn_character_book.Select(id => (JsonNode)id).ToArray()) };
		}

		private static int LevelExp(int level)
		{
			JsonObject row = Master.Find("mst_level", level, "level");
			return row == null ? 0 : int.Parse(row["exp"].ToString());
		}

		// マスタのキャラクターを仲間にする (キャラと編成の行を足し, 図鑑に載せる)
		private JsonObject[] AddCharacter(Player player, long mstCharacterId)
		{
			JsonObject mst = Master.Find("mst_character", mstCharacterId);
			long id = player.NewId();
			JsonObject stack = new JsonObject { ["id"] = id, ["mst_character_id"] = mstCharacterId };
			foreach (string column in new[] { "name", "kana", "rare", "organization_id", "thought_id", "hp", "str", "vit", "dex", "pie", "agi", "int", "luk" })
			{
				stack[column] = mst[column].DeepClone();
			}
			stack["level"] = 1;
			stack["exp"] = 0;
			stack["next_exp"] = LevelExp(2);
			stack["dead_flg"] = 0;
			stack["abnormal_condition"] = NoAbnormal;
			stack["isLock"] = 0;
			player.Rows("trn_character_stack").Add(stack);

			JsonObject unit = new JsonObject { ["trn_character_stack_id"] = id };
			string[] skills = mst["skill_id"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries);
			for (int i = 1; i <= 10; i++)
			{
				unit["skill_" + i] = i <= skills.Length ? int.Parse(skills[i - 1]) : 0;
			}
			foreach (string part in new[] { "weapon_1", "helmet", "armor", "gloves", "shield", "mantle", "foot", "accessories_1", "accessories_2" })
			{
				unit["equipment_" + part] = "0";
			}
			player.Rows("trn_player_unit").Add(unit);

			if (!player.trn_character_book.Contains((int)mstCharacterId))
			{
				player.trn_character_book.Add((int)mstCharacterId);
			}
			return new[] { stack, unit };
		}

		private JsonObject AddEquipment(Player player, string kind, long mstId)
		{
			JsonObject row = new JsonObject { ["id"] = player.NewId(), ["mst_" + kind + "_id"] = mstId };
			foreach (string column in new[] { "training_value", "max_training_value", "training_count", "mst_enchant_id_1", "mst_enchant_id_2", "mst_enchant_id_3", "mst_enchant_id_4", "mst_enchant_id_5", "mst_enchant_id_6", "trn_character_stack_id", "isLock" })
			{
				row[column] = 0;
			}
			row["max_training_value"] = Master.Find("mst_" + kind, mstId)["max_training_value"].DeepClone();
			player.Rows("trn_" + kind + "_stack").Add(row);
			return row;
		}

		private static string Password()
		{
			return new string(Enumerable.Range(0, 10).Select(i => PasswordLetters[RandomNumberGenerator.GetInt32(PasswordLetters.Length)]).ToArray());
		}

		[Api("player/register")]
		private object PlayerRegister(Dictionary<string, string> form)
		{
			Player player = new Player { login_id = RandomHex(), token = RandomHex() };
			player.trn_player = new JsonObject
			{
				["name"] = form["name"],
				["clan_name"] = form["clan_name"],
				["birthday"] = form["birthday"],
				["soul_id"] = RandomNumberGenerator.GetInt32(100000000, 999999999).ToString(),
				["free_rg"] = 100,
				["charge_rg"] = 0,
				["adventure_point"] = 1000,
				["game_coin"] = 10000,
				["max_quest_order_number"] = 3,
				["max_storage_value"] = 100,
				["max_unique_character_number"] = 30,
			};
			foreach (string name in PartyNames)
			{
				player.Rows("trn_party").Add(new JsonObject { ["id"] = player.NewId(), ["name"] = name, ["status"] = 1 });
			}
			// 初期の仲間は UC と R のキャラクター, 装備は各種一つずつ (未装備)
			foreach (JsonObject mst in Master.Table("mst_character").Cast<JsonObject>().Where(row => (int)row["rare"] <= 2))
			{
				AddCharacter(player, (long)mst["id"]);
			}
			foreach (string kind in new[] { "weapon", "guard", "accessory" })
			{
				AddEquipment(player, kind, (long)Master.Table("mst_" + kind)[0]["id"]);
			}
			// 各シリーズの最初の戦場を開放する
			foreach (JsonObject dungeon in Master.Table("mst_dungeon").Cast<JsonObject>().GroupBy(row => (long)row["series_id"]).Select(group => group.First()))
			{
				player.Rows("trn_dungeon_release").Add(new JsonObject { ["id"] = player.NewId(), ["mst_dungeon_id"] = dungeon["id"].DeepClone(), ["start_datetime"] = Now, ["end_datetime"] = "2100-01-01 00:00:00" });
			}
			players[player.login_id] = player;

			return new
			{
				player_entry_result = new
				{
					login_id = player.login_id,
					appli_version = AppliVersion,
					mst_version = Master.Version,
					trn_player = player.trn_player,
					trn_party = Clone(player.Rows("trn_party")),
					trn_character_stack = Stack(player.Rows("trn_character_stack")),
					trn_player_unit = Stack(player.Rows("trn_player_unit")),
					trn_character_book = Book(player),
				},
			};
		}

		[Api("player/login")]
		private object PlayerLogin(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			if (player == null)
			{
				return Error("アカウントが見つかりません", 100);
			}
			player.token = RandomHex();
			bool behind = form["mst_version"] != Master.Version;

			return new
			{
				login_result = new
				{
					mst_key = behind ? Master.Tables : new string[0],
					appli_version = AppliVersion,
					mst_version = Master.Version,
					token = player.token,
					current_datetime = Now,
					trn_party = Clone(player.Rows("trn_party")),
					trn_dungeon_release = Stack(null, player.Rows("trn_dungeon_release")),
					timelimit_dungeon_minutes = "60",
				},
			};
		}

		[Api("master/get")]
		private object MasterGet(Dictionary<string, string> form)
		{
			JsonObject answer = new JsonObject();
			foreach (KeyValuePair<string, string> pair in form.Where(pair => pair.Key.StartsWith("list[")))
			{
				answer[pair.Value] = Master.Table(pair.Value).DeepClone();
			}
			return answer;
		}

		[Api("player/sync")]
		private object PlayerSync(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			string table = form["list"];
			JsonObject data = new JsonObject();
			if (table == "trn_player")
			{
				data[table] = player.trn_player.DeepClone();
			}
			else if (table == "trn_character_book")
			{
				data[table] = Book(player);
			}
			else
			{
				data[table] = Stack(player.Rows(table));
			}
			return new { sync_data = data };
		}

		[Api("player/party_wait")]
		private object PlayerPartyWait(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			foreach (JsonObject party in player.Rows("trn_party"))
			{
				party["status"] = 1;
			}
			return new { trn_party = Stack(null, player.Rows("trn_party")) };
		}

		[Api("player/changeover")]
		private object PlayerChangeOver(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			player.password = Password();
			return new { trn_change_over = new { password = player.password } };
		}

		[Api("player/load")]
		private object PlayerLoad(Dictionary<string, string> form)
		{
			Player player = players.Values.FirstOrDefault(p => p.password != null && p.password == form["password"]);
			if (player == null)
			{
				return Error("引き継ぎIDが違います", 101);
			}
			return new { login_id = player.login_id };
		}
	}
}
