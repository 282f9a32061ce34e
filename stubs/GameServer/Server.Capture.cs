// Stand-in of the game's server: capture (the interview of a captured character).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// 去る時に置いていく物 (握り飯)
		private const long LeftItem = 40001;

		// 選択肢 "1" (勧誘) なら仲間になり, ほかの選択肢なら売値の銭と握り飯を置いて去る
		[Api("hobaku/interview")]
		private object HobakuInterview(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			JsonObject capture = player.captures.FirstOrDefault(row => row["trn_hobaku_id"].ToString() == form["trn_hobaku_id"]);
			if (capture == null)
			{
				return Error("捕縛した志士が見つかりません", 300);
			}
			player.captures.Remove(capture);
			long mstCharacterId = long.Parse(capture["mst_character_id"].ToString());
			JsonObject mst = Master.Find("mst_character", mstCharacterId);
			JsonObject result = new JsonObject { ["name"] = mst["name"].DeepClone() };
			if (form["selection"] == "1")
			{
				JsonObject[] rows = AddCharacter(player, mstCharacterId);
				result["words"] = "これからよろしく頼む。";
				result["achievement"] = new JsonObject { ["character_stack"] = Clone(rows.Take(1)), ["trn_player_unit"] = Clone(rows.Skip(1)) };
				result["trn_character_book"] = Book(player);
			}
			else
			{
				int coin = (int)mst["sale_amount"];
				Give(player, "game_coin", 0, coin);
				result["words"] = "この恩は忘れぬ。";
				result["achievement"] = new JsonObject { ["item_stack"] = Clone(new[] { Give(player, "item", LeftItem, 1) }) };
				result["move_player_data"] = new JsonObject { ["game_coin"] = coin.ToString(), ["free_rg"] = "0", ["charge_rg"] = "0", ["adventure_point"] = "0" };
			}
			return new { hobaku_result = result, trn_player = player.trn_player };
		}
	}
}
