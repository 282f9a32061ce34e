// Stand-in of the game's server: equipment of a character (equip one slot, take all off).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// part_id → trn_player_unit の列 (StatusScene.partIds の順: 武器, 兜, 鎧, 籠手, 外套=8, 足=7, 装飾1, 装飾2)
		private static readonly Dictionary<int, string> EquipmentParts = new Dictionary<int, string>
		{
			[1] = "weapon_1", [4] = "helmet", [5] = "armor", [6] = "gloves", [8] = "mantle", [7] = "foot", [9] = "accessories_1", [10] = "accessories_2",
		};

		private static string EquipmentKind(string part)
		{
			return part == "weapon_1" ? "weapon" : part.StartsWith("accessories") ? "accessory" : "guard";
		}

		// 部位の装備を外し (stackId が 0 でなければ) その装備を付ける. 変わった装備の行を返す
		private static List<JsonObject> Equip(Player player, JsonObject unit, string part, long stackId)
		{
			string table = "trn_" + EquipmentKind(part) + "_stack";
			List<JsonObject> changed = new List<JsonObject>();
			JsonObject old = player.Find(table, long.Parse(unit["equipment_" + part].ToString()));
			if (old != null)
			{
				old["trn_character_stack_id"] = 0;
				changed.Add(old);
			}
			JsonObject item = player.Find(table, stackId);
			if (item != null)
			{
				item["trn_character_stack_id"] = unit["trn_character_stack_id"].DeepClone();
				changed.Add(item);
			}
			unit["equipment_" + part] = item == null ? "0" : stackId.ToString();
			return changed;
		}

		private static object EquipmentAnswer(Player player, JsonObject unit, List<JsonObject> changed)
		{
			JsonObject answer = new JsonObject { ["trn_player_unit"] = new JsonObject { ["update"] = unit.DeepClone() } };
			foreach (string kind in new[] { "weapon", "guard", "accessory" })
			{
				answer["trn_" + kind + "_stack"] = Stack(null, changed.Where(row => row.ContainsKey("mst_" + kind + "_id")));
			}
			return answer;
		}

		[Api("equipment/equip")]
		private object EquipmentEquip(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			JsonObject unit = player.Find("trn_player_unit", long.Parse(form["trn_character_stack_id"]), "trn_character_stack_id");
			string part;
			long stackId = long.Parse(form["trn_equipment_id"]);
			if (unit == null || !EquipmentParts.TryGetValue(int.Parse(form["part_id"]), out part))
			{
				return Error("装備できません", 200);
			}
			JsonObject item = player.Find("trn_" + EquipmentKind(part) + "_stack", stackId);
			if (stackId != 0 && (item == null || item["trn_character_stack_id"].ToString() != "0"))
			{
				return Error("その装備は使えません", 201);
			}
			return EquipmentAnswer(player, unit, Equip(player, unit, part, stackId));
		}

		[Api("equipment/remove_all")]
		private object EquipmentRemoveAll(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			JsonObject unit = player.Find("trn_player_unit", long.Parse(form["trn_character_stack_id"]), "trn_character_stack_id");
			if (unit == null)
			{
				return Error("装備できません", 200);
			}
			List<JsonObject> changed = new List<JsonObject>();
			foreach (string part in EquipmentParts.Values)
			{
				changed.AddRange(Equip(player, unit, part, 0));
			}
			return EquipmentAnswer(player, unit, changed);
		}
	}
}
