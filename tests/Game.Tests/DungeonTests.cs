using UnityEngine;
using Xunit;

// Issue 6: the battle-field map, sorties, returns, give-up and instant return, dungeon logs.
// A return is made due by moving the local log's dates into the past (the party's timer reads them).
public class DungeonTests : GameTest
{
	private static void ToMyPage()
	{
		NewAccount();
		Run("click DialogButton");
		Run("call StartScene.OnClick_StratButton");
	}

	// 一番隊の詳細から地図へ行き, 地域ボタン (地図の順) と旗で戦場を選ぶ
	private static void ToDungeon(int series, int dungeon)
	{
		Run("click PartyButton1/button");
		Run("call MyPagePartyDetailPanel.OnClick_SortieButton");
		Run("click dungeonSeriesButtons" + series);
		Run("call BattleFieldMapDungeonPanel.OnClick_DungeonButton dungeonFlag(Clone)" + dungeon);
	}

	private static void Sortie(int series, int dungeon)
	{
		ToDungeon(series, dungeon);
		Run("call BattleFieldMapCheckDungeonPanel.OnClick_SortieButton");
		Run("call SortieAnimationPanel.AnimationEnd");
	}

	// 帰還時刻 (wiped なら全滅時刻) を過ぎたことにしてマイページを読み直す
	private static void Due(bool wiped = false)
	{
		SqliteManager.ExecuteNonQuery("update local_dungeon_logs set endDate = datetime('now', 'localtime', '-1 minutes'), ddate = datetime('now', 'localtime', '" + (wiped ? "+" : "-") + "1 minutes')");
		Run("call MyPageScene.ReConnect");
	}

	private static void Return()
	{
		Run("click PartyButton1/button");
		Run("call MyPageReturnAnimationPanel.AnimationEnd");
		Run("call MyPageResultPanel.OnClick_NextButton");
	}

	[Fact]
	public void SortieWithPortablesWritesTheLogThenGoesBackToMyPage()
	{
		ToMyPage();
		ToDungeon(0, 1001);
		string screen = Screen();
		Assert.Contains("dungeonName: 甲府城下", screen);
		Assert.Contains("dungeonDescription: 甲府の城下町", screen);
		Assert.Contains("timeText: 約30秒", screen);
		Assert.Contains("ticketText: なし", screen);

		// 握り飯: 銀貨の3段階の次は金貨
		Run("click itemButtons0");
		Assert.Contains("itemButtons0/priceText: <color=#AFAFB0FF>銀30</color>", Screen());
		Run("click itemButtons0");
		Run("click itemButtons0");
		Run("click itemButtons0");
		Assert.Contains("itemButtons0/priceText: <color=#E7BD2CFF>金1</color>", Screen());
		Run("click itemButtons1");
		Assert.Contains("silverText: 60", Screen());

		Run("call BattleFieldMapCheckDungeonPanel.OnClick_SortieButton");
		Assert.Contains("一番隊が甲府城下に出撃しました", Screen());
		Assert.Equal("4", Value("select item_1 from local_party_items where local_party_id = 1"));
		Assert.Equal("2", Value("select status from trn_party where id = 1"));
		Assert.Equal("99", Value("select free_rg from trn_player"));
		Assert.Equal("940", Value("select adventure_point from trn_player"));
		Assert.Equal("1001", Value("select mst_dungeon_id from local_dungeon_logs"));
		Assert.Equal(8, Count("select * from local_dungeon_log_details"));
		Assert.Equal(6, Count("select * from local_dungeon_log_tx4 where logNo = 2"));

		Run("call SortieAnimationPanel.AnimationEnd");
		Assert.Equal("MyPage", Scene());
		Assert.Contains("PartyButton1/TimeText: 00:00:", Screen());
	}

	[Fact]
	public void ReturnAppliesTheResultThenShowsIt()
	{
		ToMyPage();
		Sortie(0, 1001);
		Due();
		Assert.Equal("3", Value("select status from trn_party where id = 1"));

		Run("click PartyButton1/button");
		Assert.Contains("一番隊が甲府城下から帰還しました", Screen());
		Assert.Equal("1", Value("select status from trn_party where id = 1"));
		Assert.Equal("10300", Value("select game_coin from trn_player"));
		Assert.Equal(4, Count("select * from trn_character_stack where level = 2 and exp = 120"));
		Assert.Equal(2, Count("select * from trn_item_stack"));
		Assert.Equal(1, Count("select * from trn_dungeon_release where mst_dungeon_id = 1002"));
		Assert.Equal(50, util.MonoSingleton<GameManager>.instance.koukenPointBase.GetDungeonKoukenPoint(1001));

		Run("call MyPageReturnAnimationPanel.AnimationEnd");
		string screen = Screen();
		Assert.Contains("ResultPanel/textMoney: <color=#975029>300</color>", screen);
		Assert.Contains("ResultPanel/textDrop: 握り飯、金創膏", screen);
		Assert.Contains("ResultPanel/textKouken: 50", screen);
		Assert.Contains("resultCharacters0/levelText: Lv.1→<color=#F7E60D>2</color>", screen);
		Run("call MyPageResultPanel.OnClick_NextButton");
		Assert.Equal("MyPage", Scene());
		Assert.Equal(0, Count("select * from local_capture_characters"));
	}
}
