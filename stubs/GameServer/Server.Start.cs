// Stand-in of the game's server: the start screen (contribution points), the daily login bonus, renaming and the review.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// 通貨の報酬 (def.RewardType: rg=1, adventure_point=2, game_coin=3) → trn_player の列
		private static readonly string[] CoinColumns = { null, "free_rg", "adventure_point", "game_coin" };

		// 今の攻勲シーズン (master.json の kouken_season: 始まっている最後の行)
		private static JsonObject KoukenSeason()
		{
			return Master.Table("kouken_season").Cast<JsonObject>().Last(row => DateTime.Parse((string)row["start_datetime"]) <= DateTime.Now);
		}

		// 一日の最初のログインで累計ログイン日数を一つ進め, その日の報酬 (continue_login_bonus を日数で巡回) を渡す. 二度目は null
		private static object ContinueLoginBonus(Player player)
		{
			string today = DateTime.Now.ToString("yyyy-MM-dd");
			if (player.last_login_date == today)
			{
				return null;
			}
			player.last_login_date = today;
			player.continue_days++;
			JsonObject bonus = BonusDay(player.continue_days);
			foreach (JsonObject reward in (JsonArray)bonus["reward"])
			{
				string column = CoinColumns[(int)reward["reward_type"]];
				player.trn_player[column] = int.Parse(player.trn_player[column].ToString()) + (int)reward["value"];
			}
			return new { today = bonus, next = BonusDay(player.continue_days + 1) };
		}

		private static JsonObject BonusDay(int days)
		{
			JsonArray rows = Master.Table("continue_login_bonus");
			JsonObject day = (JsonObject)rows[(days - 1) % rows.Count].DeepClone();
			day["continue_days"] = days;
			return day;
		}

		// 初心者: 攻勲点の合計がシーズン最初の報酬にまだ届いていないプレイヤー (寺院の治療が無料)
		private static bool Beginner(Player player)
		{
			return player.kouken.Values.Sum() < (int)KoukenSeason()["reward"][0]["kouken_point"];
		}

		// 攻勲点: 戦場ごとの点とその合計
		[Api("kouken/get")]
		private object KoukenGet(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			JsonObject season = KoukenSeason();
			int total = player.kouken.Values.Sum();
			return new
			{
				trn_dungeon_kouken = player.kouken.Select(pair => new { mst_dungeon_id = int.Parse(pair.Key), kouken_point = pair.Value }),
				kouken_point = total,
				beginner_flg = Beginner(player) ? 1 : 0,
				kouken_season = season,
			};
		}

		[Api("player/naming")]
		private object PlayerNaming(Dictionary<string, string> form)
		{
			return Rename(FindPlayer(form), "name", form["name"]);
		}

		[Api("player/clan_naming")]
		private object PlayerClanNaming(Dictionary<string, string> form)
		{
			return Rename(FindPlayer(form), "clan_name", form["clan_name"]);
		}

		private static object Rename(Player player, string column, string name)
		{
			if (name.Trim() == "")
			{
				return Error("名前を入力してください", 102);
			}
			player.trn_player[column] = name;
			return new { player_name_update_result = new { result_flg = "1" }, trn_player = player.trn_player };
		}

		// レビューの登録は一度だけ
		[Api("serial/register")]
		private object SerialRegister(Dictionary<string, string> form)
		{
			Player player = FindPlayer(form);
			if (player.reviewed)
			{
				return Error("レビューは登録済みです", 1001);
			}
			player.reviewed = true;
			return new { };
		}
	}
}
