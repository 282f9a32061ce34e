// Stand-in of the game's server: Boltac's shop (buy, sell) and the gacha (summon).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// mst_boltac_shop.goods_type (def.GoodsType) の順
		private static readonly string[] GoodsKinds = { "weapon", "guard", "accessory", "item" };

		// リクエストの name[0], name[1], ... を数で
		private static long[] Ids(Dictionary<string, string> form, string name)
		{
			return form.Where(pair => pair.Key.StartsWith(name + "[")).Select(pair => long.Parse(pair.Value)).ToArray();
		}

		private static int Int(JsonNode node)
		{
			return int.Parse(node.ToString());
		}

		// 数を持つスタック (item, ticket, jewel …) の数を増やす (無ければ行を作る). 作った行は add に, あった行は update に入れる
		private static void AddCount(Player player, string kind, long mstId, string column, int count, List<JsonObject> add, List<JsonObject> update)
		{
			string table = "trn_" + kind + "_stack";
			JsonObject row = player.Rows(table).FirstOrDefault(r => Int(r["mst_" + kind + "_id"]) == mstId);
			if (row == null)
			{
				row = kind == "ticket"
					? new JsonObject { ["id"] = player.NewId(), ["mst_ticket_id"] = mstId, ["charge_count"] = 0, ["free_count"] = 0 }
					: new JsonObject { ["id"] = player.NewId(), ["mst_" + kind + "_id"] = mstId, ["count"] = 0 };
				if (kind == "item")
				{
					row["isLock"] = 0;
				}
				player.Rows(table).Add(row);
				add.Add(row);
			}
			else if (!update.Contains(row))
			{
				update.Add(row);
			}
			row[column] = Int(row[column]) + count;
		}

		[Api("boltacshop/buy")]
		private object BoltacShopBuy(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			JsonObject shop = Master.Find("mst_boltac_shop", long.Parse(form["mst_boltac_shop_id"]));
			int count = int.Parse(form["count"]);
			int price = Int(shop["price"]) * count;
			JsonObject bought = player.Rows("trn_boltac_shop").FirstOrDefault(row => Int(row["mst_boltac_shop_id"]) == Int(shop["id"]));
			if (Int(player.trn_player["game_coin"]) < price)
			{
				return Error("銭貨が不足しています", 200);
			}
			if (Int(shop["stock"]) != 0 && (bought == null ? 0 : Int(bought["buy_num"])) + count > Int(shop["stock"]))
			{
				return Error("在庫がありません", 201);
			}
			player.trn_player["game_coin"] = Int(player.trn_player["game_coin"]) - price;

			string kind = GoodsKinds[Int(shop["goods_type"])];
			List<JsonObject> add = new List<JsonObject>();
			List<JsonObject> update = new List<JsonObject>();
			if (kind == "item")
			{
				AddCount(player, kind, Int(shop["mst_id"]), "count", count, add, update);
			}
			else
			{
				for (int i = 0; i < count; i++)
				{
					add.Add(AddEquipment(player, kind, Int(shop["mst_id"])));
				}
			}

			JsonObject answer = new JsonObject { ["trn_player"] = player.trn_player.DeepClone() };
			foreach (string other in GoodsKinds)
			{
				answer["trn_" + other + "_stack"] = other == kind ? Stack(add, update) : Stack();
			}
			if (bought == null)
			{
				bought = new JsonObject { ["id"] = player.NewId(), ["mst_boltac_shop_id"] = Int(shop["id"]), ["buy_num"] = count };
				player.Rows("trn_boltac_shop").Add(bought);
				answer["trn_boltac_shop"] = Stack(new[] { bought });
			}
			else
			{
				bought["buy_num"] = Int(bought["buy_num"]) + count;
				answer["trn_boltac_shop"] = Stack(null, new[] { bought });
			}
			return answer;
		}

		[Api("boltacshop/sell")]
		private object BoltacShopSell(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			JsonObject answer = new JsonObject();
			int total = 0;
			foreach (string kind in GoodsKinds)
			{
				List<JsonObject> sold = new List<JsonObject>();
				foreach (long id in Ids(form, "trn_" + kind + "_stack_ids"))
				{
					JsonObject row = player.Find("trn_" + kind + "_stack", id);
					if (row == null)
					{
						return Error("売却できない品があります", 202);
					}
					int price = Int(Master.Find("mst_" + kind, Int(row["mst_" + kind + "_id"]))["sale_price"]);
					total += kind == "item" ? price * Int(row["count"]) : price;
					player.Rows("trn_" + kind + "_stack").Remove(row);
					sold.Add(new JsonObject { ["id"] = id });
				}
				answer["trn_" + kind + "_stack"] = Stack(null, null, sold);
			}
			player.trn_player["game_coin"] = Int(player.trn_player["game_coin"]) + total;
			answer["trn_player"] = player.trn_player.DeepClone();
			return answer;
		}

		// 召喚: シリーズのキャラクター (マスタにシリーズごとの表が無いので mst_character の全員) から一人を無作為に選ぶ.
		// 扉はそのキャラのレア度まで 1 から一枚ずつ
		[Api("gacha/do_summon")]
		private object GachaDoSummon(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			JsonObject series = Master.Find("mst_summon_series", long.Parse(form["mst_summon_series_id"]));
			List<JsonObject> ticketAdd = new List<JsonObject>();
			List<JsonObject> ticketUpdate = new List<JsonObject>();
			int payType = Int(series["pay_type"]);
			int point = Int(series["use_point"]);
			if (payType == 1)
			{
				int free = Int(player.trn_player["free_rg"]);
				int charge = Int(player.trn_player["charge_rg"]);
				if (free + charge < point)
				{
					return Error("金貨が不足しています", 300);
				}
				player.trn_player["free_rg"] = Math.Max(0, free - point);
				player.trn_player["charge_rg"] = charge - Math.Max(0, point - free);
			}
			else if (payType == 2)
			{
				if (Int(player.trn_player["adventure_point"]) < point)
				{
					return Error("銀貨が不足しています", 301);
				}
				player.trn_player["adventure_point"] = Int(player.trn_player["adventure_point"]) - point;
			}
			else if (payType == 3)
			{
				long ticketId = Int(series["mst_ticket_id"]);
				int use = Int(series["use_ticket_count"]);
				JsonObject ticket = player.Rows("trn_ticket_stack").FirstOrDefault(row => Int(row["mst_ticket_id"]) == ticketId);
				if (ticket == null || Int(ticket["free_count"]) + Int(ticket["charge_count"]) < use)
				{
					return Error("召喚札が不足しています", 302);
				}
				int fromFree = Math.Min(use, Int(ticket["free_count"]));
				AddCount(player, "ticket", ticketId, "free_count", -fromFree, ticketAdd, ticketUpdate);
				AddCount(player, "ticket", ticketId, "charge_count", fromFree - use, ticketAdd, ticketUpdate);
			}

			JsonArray characters = Master.Table("mst_character");
			JsonObject mst = (JsonObject)characters[RandomNumberGenerator.GetInt32(characters.Count)];
			JsonObject[] added = AddCharacter(player, Int(mst["id"]));

			JsonObject summoned = player.Rows("trn_summon_series").FirstOrDefault(row => Int(row["mst_summon_series_id"]) == Int(series["id"]));
			JsonObject summonSeries;
			if (summoned == null)
			{
				summoned = new JsonObject { ["id"] = player.NewId(), ["mst_summon_series_id"] = Int(series["id"]), ["count"] = 1 };
				player.Rows("trn_summon_series").Add(summoned);
				summonSeries = Stack(new[] { summoned });
			}
			else
			{
				summoned["count"] = Int(summoned["count"]) + 1;
				summonSeries = Stack(null, new[] { summoned });
			}

			return new
			{
				door = Enumerable.Range(1, Int(mst["rare"])).ToArray(),
				trn_character_book = Book(player),
				trn_character_stack = Stack(new[] { added[0] }),
				trn_player_unit = Stack(new[] { added[1] }),
				trn_summon_series = summonSeries,
				trn_ticket_stack = Stack(ticketAdd, ticketUpdate),
				trn_weapon_stack = Stack(),
				trn_player = player.trn_player,
			};
		}
	}
}
