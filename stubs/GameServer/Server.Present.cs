// Stand-in of the game's server: the present box (messages and presents).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// 新しいアカウントの箱: お知らせ一つと贈物四つ. items の kind は trn_player の列名か, スタックの種類 (item, ticket, weapon, jewel …)
		private List<JsonObject> Presents(Player player)
		{
			if (player.presents == null)
			{
				player.presents = new List<JsonObject>
				{
					Present(1, "サムライスキーマへようこそ", "志士の皆様、ようこそお越しくださいました。\n職人町や召喚所もぜひお立ち寄りください。"),
					Present(2, "開始記念の金貨", "開始記念の贈物です。", Gift("free_rg", 0, 50, "金貨")),
					Present(3, "旅立ちの握り飯", "道中の腹ごしらえにどうぞ。", Gift("item", 40001, 10, "握り飯"), Gift("game_coin", 0, 1000, "銭貨")),
					Present(4, "召喚札の贈物", "召喚所で召喚札をお使いください。", Gift("ticket", 2, 1, "召喚札")),
					StarterKit(),
				};
			}
			return player.presents;
		}

		// 入隊の支度: 武器・防具・装飾品を一つずつと, 珠・砥石・秘伝書を各種 3 個
		private static JsonObject StarterKit()
		{
			List<JsonObject> gifts = new List<JsonObject>();
			foreach (string kind in new[] { "weapon", "guard", "accessory" })
			{
				JsonNode mst = Master.Table("mst_" + kind)[0];
				gifts.Add(Gift(kind, Int(mst["id"]), 1, (string)mst["name"]));
			}
			foreach (string kind in new[] { "jewel", "training_stone", "seed" })
			{
				gifts.AddRange(Master.Table("mst_" + kind).Select(mst => Gift(kind, Int(mst["id"]), 3, (string)mst["name"])));
			}
			return Present(5, "入隊の支度", "入隊の支度です。武具と補給品をお受け取りください。", gifts.ToArray());
		}

		private static JsonObject Present(int id, string title, string context, params JsonObject[] items)
		{
			return new JsonObject
			{
				["message_id"] = id,
				["title"] = title,
				["reward"] = items.Length == 0 ? 0 : 1,
				["view_flg"] = 0,
				["regist_date"] = Now,
				["context"] = context,
				["items"] = new JsonArray(items),
			};
		}

		private static JsonObject Gift(string kind, int id, int count, string name)
		{
			return new JsonObject { ["kind"] = kind, ["id"] = id, ["count"] = count, ["name"] = name };
		}

		[Api("messagebox/get_message")]
		private object GetMessage(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			int messageId = int.Parse(form["message_id"]);
			if (messageId == 0)
			{
				string[] columns = { "message_id", "title", "reward", "view_flg", "regist_date" };
				JsonArray items = new JsonArray(Presents(player).Select(present => (JsonNode)new JsonObject(columns.Select(column => KeyValuePair.Create(column, present[column].DeepClone())))).ToArray());
				return new { trn_player = player.trn_player, message_list = new { page = "1", item = items } };
			}
			JsonObject message = Presents(player).FirstOrDefault(present => Int(present["message_id"]) == messageId);
			if (message == null)
			{
				return Error("お知らせが見つかりません", 400);
			}
			if (Int(message["view_flg"]) == 0)
			{
				message["view_flg"] = 1;
			}
			return new
			{
				trn_player = player.trn_player,
				message_detail = new
				{
					context = message["context"],
					item = new JsonArray(message["items"].AsArray().Select(gift => (JsonNode)new JsonObject { ["name"] = gift["name"].DeepClone(), ["count"] = gift["count"].DeepClone() }).ToArray()),
					view_flg = message["view_flg"],
				},
			};
		}

		// 受け取れない贈物 (受け取り済み・お知らせ・無いID) が一つでもあれば何も渡さず result_flg 0
		[Api("messagebox/get_item")]
		private object PresentReceive(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			List<JsonObject> presents = Ids(form, "message_ids").Select(id => Presents(player).FirstOrDefault(present => Int(present["message_id"]) == id)).ToList();
			bool ok = presents.Count > 0 && presents.All(present => present != null && Int(present["reward"]) == 1 && Int(present["view_flg"]) != 2);

			string[] kinds = { "item", "ticket", "jewel", "training_stone", "seed", "weapon", "guard", "accessory" };
			Dictionary<string, List<JsonObject>> add = kinds.ToDictionary(kind => kind, kind => new List<JsonObject>());
			Dictionary<string, List<JsonObject>> update = kinds.ToDictionary(kind => kind, kind => new List<JsonObject>());
			List<string> lines = new List<string>();
			foreach (JsonObject present in ok ? presents : new List<JsonObject>())
			{
				foreach (JsonNode gift in present["items"].AsArray())
				{
					string kind = (string)gift["kind"];
					if (kind == "weapon" || kind == "guard" || kind == "accessory")
					{
						for (int i = 0; i < Int(gift["count"]); i++)
						{
							add[kind].Add(AddEquipment(player, kind, Int(gift["id"])));
						}
					}
					else if (add.ContainsKey(kind))
					{
						AddCount(player, kind, Int(gift["id"]), kind == "ticket" ? "free_count" : "count", Int(gift["count"]), add[kind], update[kind]);
					}
					else
					{
						player.trn_player[kind] = Int(player.trn_player[kind]) + Int(gift["count"]);
					}
					lines.Add(gift["name"] + " × " + gift["count"]);
				}
				present["view_flg"] = 2;
			}

			JsonObject result = new JsonObject
			{
				["result_flg"] = ok ? 1 : 0,
				["item_string"] = string.Join("\n", lines),
				["trn_character_book"] = new JsonObject { ["id"] = new JsonArray() },
				["trn_player"] = player.trn_player.DeepClone(),
			};
			foreach (string kind in kinds)
			{
				result["trn_" + kind + "_stack"] = Stack(add[kind], update[kind]);
			}
			foreach (string stack in new[] { "trn_character_stack", "trn_dungeon_release", "trn_player_unit", "trn_summon_series" })
			{
				result[stack] = Stack();
			}
			return new { trn_player = player.trn_player, message_item_get_result = result };
		}
	}
}
