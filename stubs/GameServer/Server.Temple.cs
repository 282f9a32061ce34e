// Stand-in of the game's server: strengthening (enchant, blacksmith training) and the temple
// (skill change, devotion, farewell, treatment, revive).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private static readonly string[] EquipmentKinds = { "weapon", "guard", "accessory" };
		private static readonly string[] SkillSlots = Enumerable.Range(1, 10).Select(i => "skill_" + i).ToArray();
		// 秘伝書 (mst_seed の id 順) が上げる能力値 (説明文の通り)
		private static readonly string[] SeedParams = { "str", "vit", "dex", "pie", "agi", "int", "luk" };

		// 成否の抽選 (テストは結果の決まった乱数に差し替える)
		public static Random Dice = new Random();

		private static bool Lucky(double percent)
		{
			return Dice.NextDouble() * 100 < percent;
		}

		// 銭貨を払う (足りなければ false)
		private static bool Pay(Player player, int price)
		{
			int coin = Int(player.trn_player["game_coin"]);
			if (coin < price)
			{
				return false;
			}
			player.trn_player["game_coin"] = coin - price;
			return true;
		}

		// 費用 × 倍率 の切り上げ (クライアントの TempleDatabase と同じ計算)
		private static int Cost(string column, JsonObject character, int type)
		{
			JsonObject level = Master.Find("mst_level", Int(character["level"]), "level");
			JsonObject rate = CostRate(type, Int(character["rare"]));
			return (int)(Int(level[column]) * (float)rate["rate"] + 0.9999f);
		}

		private static JsonObject CostRate(int type, int rare)
		{
			return Master.Table("mst_cost_rate").Cast<JsonObject>().First(row => Int(row["type"]) == type && Int(row["rare"]) == rare);
		}

		private static JsonObject Supply(Player player, string kind, long mstId)
		{
			return player.Rows("trn_" + kind + "_stack").FirstOrDefault(row => Int(row["mst_" + kind + "_id"]) == mstId);
		}

		// 変わった装備の倉庫だけ update を持つ三つの倉庫
		private static void EquipmentStacks(JsonObject answer, string kind, JsonObject row)
		{
			foreach (string each in EquipmentKinds)
			{
				answer["trn_" + each + "_stack"] = each == kind ? new JsonObject { ["update"] = Clone(new[] { row }) } : new JsonObject();
			}
		}

		// キャラクターを手放す: キャラと編成の行を消し, 装備を外す (外した装備の行を kind → 行 に足す)
		private static JsonObject[] Release(Player player, long id, Dictionary<string, List<JsonObject>> unequipped)
		{
			JsonObject stack = player.Find("trn_character_stack", id);
			JsonObject unit = player.Find("trn_player_unit", id, "trn_character_stack_id");
			player.Rows("trn_character_stack").Remove(stack);
			player.Rows("trn_player_unit").Remove(unit);
			foreach (string kind in EquipmentKinds)
			{
				foreach (JsonObject row in player.Rows("trn_" + kind + "_stack").Where(row => Int(row["trn_character_stack_id"]) == id))
				{
					row["trn_character_stack_id"] = 0L;
					unequipped[kind].Add(row);
				}
			}
			return new[] { stack, unit };
		}

		private static Dictionary<string, List<JsonObject>> NoEquipment()
		{
			return EquipmentKinds.ToDictionary(kind => kind, kind => new List<JsonObject>());
		}

		[Api("boltacenchantgrant/enchantgrant")]
		private object EnchantGrant(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			string kind = form["goods_type"].ToLower();
			JsonObject equipment = player.Find("trn_" + kind + "_stack", long.Parse(form["trn_equipment_id"]));
			JsonObject jewel = Supply(player, "jewel", long.Parse(form["mst_jewel_id"]));
			if (equipment == null || jewel == null || Int(jewel["count"]) <= 0)
			{
				return Error("珠が足りません", 400);
			}
			jewel["count"] = Int(jewel["count"]) - 1;

			// 空いている枠に珠の附加効果を付ける (空きが無ければ失敗)
			string slot = Enumerable.Range(1, 6).Select(i => "mst_enchant_id_" + i).FirstOrDefault(key => Int(equipment[key]) == 0);
			JsonObject answer = new JsonObject
			{
				["enchant_result"] = new JsonObject { ["status"] = slot == null ? 2 : 1 },
				["trn_jewel_stack"] = Stack(null, new[] { jewel }),
			};
			if (slot != null)
			{
				equipment[slot] = Master.Find("mst_jewel", Int(jewel["mst_jewel_id"]))["mst_enchant_id"].DeepClone();
				EquipmentStacks(answer, kind, equipment);
			}
			return answer;
		}

		[Api("training/training")]
		private object Training(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			long id = long.Parse(form["trn_equipment_id"]);
			string kind = EquipmentKinds.First(each => player.Find("trn_" + each + "_stack", id) != null);
			JsonObject equipment = player.Find("trn_" + kind + "_stack", id);
			JsonObject stone = Supply(player, "training_stone", long.Parse(form["mst_training_stone_id"]));
			int useAddStone = int.Parse(form["use_add_stone"]);
			int value = Int(equipment["training_value"]);
			if (value >= Int(equipment["max_training_value"]))
			{
				return Error("これ以上鍛錬できません", 400);
			}
			JsonObject training = Master.Find("mst_training", value + 1, "training");
			if (stone == null || Int(stone["count"]) < 1 + useAddStone)
			{
				return Error("砥石が足りません", 400);
			}
			// 追加の砥石一つにつき費用が一割引き. 成功率は鍛錬値ごとの mst_training
			if (!Pay(player, Int(training["game_coin_1"]) * (10 - useAddStone) / 10))
			{
				return Error("銭貨が不足しています", 400);
			}
			stone["count"] = Int(stone["count"]) - 1 - useAddStone;

			bool success = Lucky(Int(training["success_percent"]));
			JsonObject answer = new JsonObject
			{
				["trn_player"] = player.trn_player.DeepClone(),
				["training_result"] = new JsonObject { ["status"] = success ? 1 : 2 },
				["trn_training_stone_stack"] = Stack(null, new[] { stone }),
			};
			if (success)
			{
				equipment["training_value"] = value + 1;
				equipment["training_count"] = Int(equipment["training_count"]) + 1;
				EquipmentStacks(answer, kind, equipment);
			}
			return answer;
		}

		[Api("devotion/devote")]
		private object DevotionDevote(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			long mstSeedId = long.Parse(form["mst_seed_id"]);
			JsonObject seed = Supply(player, "seed", mstSeedId);
			JsonObject character = player.Find("trn_character_stack", long.Parse(form["trn_character_stack_id"]));
			if (seed == null || Int(seed["count"]) <= 0 || character == null)
			{
				return Error("秘伝書が足りません", 400);
			}
			seed["count"] = Int(seed["count"]) - 1;

			bool success = Lucky(Int(Master.Find("mst_seed", mstSeedId)["success_percent"]));
			if (success)
			{
				string param = SeedParams[(mstSeedId - 1) % SeedParams.Length];
				character[param] = Int(character[param]) + 1;
			}
			return new JsonObject
			{
				["devotion_result"] = new JsonObject { ["status"] = success ? "1" : "2" },
				["trn_seed_stack"] = new JsonObject { ["update"] = seed.DeepClone() },
				["trn_character_stack"] = new JsonObject { ["update"] = character.DeepClone() },
			};
		}

		[Api("gilgameshindependence/independence")]
		private object Independence(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			List<long> ids = Ids(form, "trn_character_stack_ids").ToList();
			if (ids.Count == 0 || ids.Any(id => player.Find("trn_character_stack", id) == null))
			{
				return Error("旅立ちできない志士がいます", 400);
			}
			// 旅立つ志士の売値が銭貨になる
			Dictionary<string, List<JsonObject>> unequipped = NoEquipment();
			List<JsonObject[]> released = new List<JsonObject[]>();
			int coin = 0;
			foreach (long id in ids)
			{
				coin += Int(Master.Find("mst_character", Int(player.Find("trn_character_stack", id)["mst_character_id"]))["sale_amount"]);
				released.Add(Release(player, id, unequipped));
			}
			player.trn_player["game_coin"] = Int(player.trn_player["game_coin"]) + coin;

			JsonObject answer = new JsonObject
			{
				["trn_player"] = player.trn_player.DeepClone(),
				["trn_character_stack"] = Stack(null, null, released.Select(rows => rows[0])),
				["trn_player_unit"] = Stack(null, null, released.Select(rows => rows[1])),
			};
			foreach (string kind in EquipmentKinds)
			{
				answer["trn_" + kind + "_stack"] = Stack(null, unequipped[kind]);
			}
			return answer;
		}

		[Api("templeabnormal/abnormal")]
		private object TempleAbnormal(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			List<JsonObject> characters = Ids(form, "trn_character_stack_ids").Select(id => player.Find("trn_character_stack", id)).ToList();
			if (characters.Count == 0 || characters.Count > 10 || characters.Contains(null))
			{
				return Error("治療できない志士がいます", 400);
			}
			int price = Beginner(player) ? 0 : characters.Sum(character => Cost("abnormal_cost", character, 1));
			if (!Pay(player, price))
			{
				return Error("銭貨が不足しています", 400);
			}
			// 治療は必ず効く: 状態異常と負傷が治る (重篤は施術でしか治らない)
			foreach (JsonObject character in characters)
			{
				character["abnormal_condition"] = NoAbnormal;
				if (Int(character["dead_flg"]) < 3)
				{
					character["dead_flg"] = 0;
				}
			}
			return new
			{
				trn_player = player.trn_player,
				abnormal_result = characters.Select(character => new { id = character["id"].ToString(), status = "1", dead_flg = character["dead_flg"].ToString() }),
				trn_character_stack = Stack(null, characters),
			};
		}

		[Api("templerevive/revive")]
		private object TempleRevive(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			JsonObject target = player.Find("trn_character_stack", long.Parse(form["trn_character_stack_id"]));
			List<long> donorIds = Ids(form, "donor_trn_character_stack_ids").ToList();
			List<JsonObject> donors = donorIds.Select(id => player.Find("trn_character_stack", id)).ToList();
			if (target == null || Int(target["dead_flg"]) != 3 || donors.Count == 0 || donors.Count > 5 || donors.Contains(null)
				|| donors.Any(donor => Int(donor["dead_flg"]) != 0 || donor["abnormal_condition"].ToString() != NoAbnormal))
			{
				return Error("施術できません", 400);
			}
			if (!Pay(player, Cost("revive_cost", target, 2)))
			{
				return Error("銭貨が不足しています", 400);
			}

			// 成功率: ドナーごとのレベルとレア度の補正, ドナーの人数の補正 (mst_revival の type 1, 3, 2)
			Func<int, int, int> revival = (type, value) => Master.Table("mst_revival").Cast<JsonObject>()
				.Where(row => Int(row["type"]) == type && Int(row["min"]) <= value && value <= Int(row["max"])).Select(row => Int(row["value"])).FirstOrDefault();
			int percent = revival(2, donors.Count) + donors.Sum(donor => revival(1, Int(donor["level"])) + revival(3, Int(donor["rare"])));
			if (Lucky(percent))
			{
				target["dead_flg"] = 0;
			}

			Dictionary<string, List<JsonObject>> unequipped = NoEquipment();
			List<JsonObject> deleted = donorIds.Select(id => Release(player, id, unequipped)[0]).ToList();
			JsonObject answer = new JsonObject
			{
				["trn_player"] = player.trn_player.DeepClone(),
				["character_revive_result"] = new JsonObject { ["dead_flg"] = target["dead_flg"].ToString() },
				["trn_character_stack"] = Stack(null, new[] { target }, deleted),
			};
			foreach (string kind in EquipmentKinds)
			{
				answer["trn_" + kind + "_stack"] = Stack(null, unequipped[kind]);
			}
			return answer;
		}

		[Api("soul/learn")]
		private object SoulLearn(Dictionary<string, string> form)
		{
			int skill = int.Parse(form["material_skill_id"]);
			return Soul(form, 3, (character, unit, material) =>
			{
				// 資材の技能を, 親の空いている枠 (技能数の上限まで) に覚える
				int max = Int(Master.Find("mst_character", Int(character["mst_character_id"]))["skill_count_max"]);
				string slot = SkillSlots.Take(max).FirstOrDefault(key => Int(unit[key]) == 0);
				if (slot == null || !SkillSlots.Any(key => Int(material[key]) == skill))
				{
					return null;
				}
				int rank = Int(Master.Find("mst_class_skill", skill)["rank"]);
				return Tuple.Create(slot, skill, (double)Int(Master.Table("mst_soul_learn").Cast<JsonObject>().First(row => Int(row["rank"]) == rank)["success_percent"]));
			});
		}

		[Api("soul/composite")]
		private object SoulComposite(Dictionary<string, string> form)
		{
			JsonObject composite = Master.Find("mst_composite_skill", long.Parse(form["mst_composite_skill_id"]));
			Func<string, int> rank = column => Int(Master.Find("mst_class_skill", Int(composite[column]))["rank"]);
			return Soul(form, 4, (character, unit, material) =>
			{
				// 親の技能を, 資材の技能と合わせて上位の技能に替える
				string slot = SkillSlots.FirstOrDefault(key => Int(unit[key]) == Int(composite["base_skill_id"]));
				if (slot == null || !SkillSlots.Any(key => Int(material[key]) == Int(composite["material_skill_id"])))
				{
					return null;
				}
				JsonObject lot = Master.Table("mst_composite_skill_lot").Cast<JsonObject>().First(row => Int(row["base_rank"]) == rank("base_skill_id") && Int(row["material_rank"]) == rank("material_skill_id") && Int(row["result_rank"]) == rank("result_skill_id"));
				return Tuple.Create(slot, Int(composite["result_skill_id"]), double.Parse(lot["success_percent"].ToString()));
			});
		}

		[Api("soul/forget")]
		private object SoulForget(Dictionary<string, string> form)
		{
			int skill = int.Parse(form["base_skill_id"]);
			return Soul(form, 0, (character, unit, material) =>
			{
				// 親の技能を忘れる (枠が空く)
				string slot = SkillSlots.FirstOrDefault(key => Int(unit[key]) == skill);
				return slot == null ? null : Tuple.Create(slot, 0, 0.0);
			});
		}

		// 入魂・昇魂・亡魂: 資材の志士を使って親の技能の枠を替える. change は (親の志士, 親の編成, 資材の編成) から
		// (枠, 新しい技能, 成功率) を返す. 費用と成功率の倍率は mst_cost_rate の costType (0 は mst_soul_forget の費用と成功率)
		private object Soul(Dictionary<string, string> form, int costType, Func<JsonObject, JsonObject, JsonObject, Tuple<string, int, double>> change)
		{
			Player player = FindPlayer(form);
			long baseId = long.Parse(form["base_trn_character_stack_id"]);
			long materialId = long.Parse(form["material_trn_character_stack_id"]);
			JsonObject character = player.Find("trn_character_stack", baseId);
			JsonObject unit = player.Find("trn_player_unit", baseId, "trn_character_stack_id");
			JsonObject material = player.Find("trn_character_stack", materialId);
			Tuple<string, int, double> result = character == null || material == null || baseId == materialId ? null : change(character, unit, player.Find("trn_player_unit", materialId, "trn_character_stack_id"));
			if (result == null)
			{
				return Error("この組み合わせでは魂を移せません", 400);
			}
			int rare = Int(material["rare"]);
			JsonObject forget = Master.Table("mst_soul_forget").Cast<JsonObject>().First(row => Int(row["rare"]) == rare);
			JsonObject rate = costType == 0 ? null : CostRate(costType, rare);
			if (!Pay(player, rate == null ? Int(forget["game_coin"]) : Int(rate["cost"])))
			{
				return Error("銭貨が不足しています", 400);
			}
			// 確認画面と同じく 0.1% 単位に切り上げた成功率
			double percent = rate == null ? Int(forget["success_percent"]) : (int)(result.Item3 * (float)rate["rate"] * 10 + 0.9f) / 10.0;
			bool success = Lucky(percent);
			if (success)
			{
				unit[result.Item1] = result.Item2;
			}
			JsonObject[] released = Release(player, materialId, NoEquipment());
			return new
			{
				trn_player = player.trn_player,
				soul_result = new { status = success ? "1" : "2" },
				trn_character_stack = Stack(null, null, new[] { released[0] }),
				trn_player_unit = Stack(null, new[] { unit }, new[] { released[1] }),
			};
		}
	}
}
