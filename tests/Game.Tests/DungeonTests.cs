/*
 * Plays sorties from MyPage through the battle-field map and checks the map, the check panel, the
 * local log tables and the applied results. A run goes from the first party's detail to the map,
 * where a series button and a dungeon flag pick the battle field, and the check panel's sortie
 * writes the whole run to the log at once. Moving the log's dates into the past and reloading
 * MyPage makes the party due, and tapping it applies the result and steps through the result
 * panel. The helpers must run in that order: Sortie needs MyPage, Due needs a log, and Return
 * needs a due party.
 */
using UnityEngine;
using Xunit;

// Issue 6: the battle-field map, sorties, returns, give-up and instant return, dungeon logs.
// A return is made due by moving the local log's dates into the past (the party's timer reads them).
public class DungeonTests : GameTest
{
	private static void ToMyPage()
	{
		// NewAccount ends at Start. A dialog shown there is closed before the start button leads
		// to MyPage, where the other helpers begin.
		NewAccount();
		Run("click DialogButton");
		Run("call StartScene.OnClick_StratButton");
	}

	// 一番隊の詳細から地図へ行き, 地域ボタン (地図の順) と旗で戦場を選ぶ
	private static void ToDungeon(int series, int dungeon)
	{
		// series is the series button's index in map order, and dungeon is the mst dungeon id
		// appended to the flag's clone name; for example, (0, 1001) picks 甲府城下.
		Run("click PartyButton1/button");
		Run("call MyPagePartyDetailPanel.OnClick_SortieButton");
		Run("click dungeonSeriesButtons" + series);
		Run("call BattleFieldMapDungeonPanel.OnClick_DungeonButton dungeonFlag(Clone)" + dungeon);
	}

	internal static void Sortie(int series, int dungeon)
	{
		ToDungeon(series, dungeon);
		// Confirming writes the log and sends the party out. Ending the animation returns to
		// MyPage.
		Run("call BattleFieldMapCheckDungeonPanel.OnClick_SortieButton");
		Run("call SortieAnimationPanel.AnimationEnd");
	}

	// 帰還時刻 (wiped なら全滅時刻) を過ぎたことにしてマイページを読み直す
	internal static void Due(bool wiped = false)
	{
		// Both dates are relative to the local clock. By default endDate and ddate are both one
		// minute ago. With wiped, ddate is one minute ahead, which keeps endDate before ddate as
		// in a wiped log. ReConnect reloads MyPage so the party timer reads the new dates.
		SqliteManager.ExecuteNonQuery("update local_dungeon_logs set endDate = datetime('now', 'localtime', '-1 minutes'), ddate = datetime('now', 'localtime', '" + (wiped ? "+" : "-") + "1 minutes')");
		Run("call MyPageScene.ReConnect");
	}

	internal static void Return()
	{
		Run("click PartyButton1/button");
		// Tapping the due party applies the result. The animation end and Next then step through
		// the result panel.
		Run("call MyPageReturnAnimationPanel.AnimationEnd");
		Run("call MyPageResultPanel.OnClick_NextButton");
	}

	private static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	[Fact]
	public void MapShowsOpenSeriesAndFlagsThenTheTicketTab()
	{
		ToMyPage();
		// 攻勲点 (kouken/get の分): 東海の6戦場のうち2つ達成, 掛川宿は半分. 期間限定戦場は開催中, 手形は2枚
		util.MonoSingleton<GameManager>.instance.koukenPointBase.UpdateKoukenPointBase(350, new[] { new trn.trn_DungeonKouken(1001, 100), new trn.trn_DungeonKouken(1002, 150), new trn.trn_DungeonKouken(1003, 100) });
		// Release rows open 1002, 1003 and the time-limited 2003. Only 2003 gets a start one
		// minute back, so its remaining time reads 00:58:…; a start two hours back, as in the next
		// test, shows no remaining time.
		SqliteManager.ExecuteNonQuery("insert into trn_dungeon_release (id, mst_dungeon_id) values (89, 1002), (90, 1003), (91, 2003)");
		SqliteManager.ExecuteNonQuery("update trn_dungeon_release set start_datetime = datetime('now', 'localtime', '-1 minutes') where id = 91");
		// Two charged tickets of id 1 make the ticket count read 2.
		SqliteManager.ExecuteNonQuery("insert into trn_ticket_stack (id, mst_ticket_id, charge_count) values (92, 1, 2)");
		Run("click PartyButton1/button");
		Run("call MyPagePartyDetailPanel.OnClick_SortieButton");
		Assert.Equal("BattleFieldMap", Scene());
		Assert.True(Find<UnityEngine.UI.Button>("dungeonSeriesButtons0/button").interactable);
		Assert.True(Find<UnityEngine.UI.Button>("dungeonSeriesButtons1/button").interactable);
		// Series 2 is locked, and clicking it below shows no flags.
		Assert.False(Find<UnityEngine.UI.Button>("dungeonSeriesButtons2/button").interactable);
		Assert.True(GameObject.Find("areas1").activeSelf);
		Assert.Equal(new Color(25f / 255f, 10f / 255f, 1, 128f / 255f), Find<UnityEngine.UI.Image>("areas0").color);
		Assert.Contains("normalDungeonPanel/koukenPoint: 350 ポイント", Screen());

		Run("click dungeonSeriesButtons2");
		Assert.Null(GameObject.Find("dungeonFlag(Clone)1001"));
		Run("click dungeonSeriesButtons0");
		Assert.Contains("dungeonFlag(Clone)1001/dungeonNameText: 甲府城下", Screen());
		Assert.Equal(1f, Find<UnityEngine.UI.Slider>("dungeonFlag(Clone)1001/koukenGauge").value);
		Assert.Equal(0.5f, Find<UnityEngine.UI.Slider>("dungeonFlag(Clone)1003/koukenGauge").value);
		// Dungeon 1004 is not among the released ids, and its flag button is disabled.
		Assert.False(Find<UnityEngine.UI.Button>("dungeonFlag(Clone)1004/button").interactable);
		// 地域の一覧へ戻って縮小しても地図は消えない
		Run("call BattleFieldMapDungeonPanel.OnClick_ReturnButton");
		// The map's zoom scale must stay nonzero after returning to the series list.
		Assert.NotEqual(0f, Object.FindObjectOfType<BattleField.BattleFieldMapZoom>().transform.localScale.x);

		// 手形戦場: 期間限定の地域には残り時間
		Run("click tabToggle1");
		// Switching to the ticket tab removes the normal dungeon panel.
		Assert.Null(GameObject.Find("BattleFieldMap/dungeonPanel"));
		string screen = Screen();
		Assert.Contains("specialDungeonSeriesPanel/ticketText: 2", screen);
		Assert.Contains("specialDungeonSeriesButton(Clone)2001/nameText: 特別戦場　<size=28>残り00:58:", screen);
		// Opening series 2001 lists its dungeons, with 2003 marked as time-limited.
		Run("call BattleFieldMapSpecialDungeonSeriesPanel.OnClick_DungeonButton specialDungeonSeriesButton(Clone)2001");
		screen = Screen();
		Assert.Contains("specialDungeonSeriesButton(Clone)2001/nameText: 黒船来航", screen);
		Assert.Contains("specialDungeonSeriesButton(Clone)2003/nameText: 【期間限定】鳥羽伏見の戦い", screen);

		Run("call BattleFieldMapScene.OnClick_ReturnButton");
		Assert.Equal("MyPage", Scene());
	}

	[Fact]
	public void TimeLimitedSeriesIsSkippedWhenItsTimeIsOver()
	{
		ToMyPage();
		// 2003 started two hours ago, so the series name ends right after the name, with no
		// remaining time.
		SqliteManager.ExecuteNonQuery("insert into trn_dungeon_release (id, mst_dungeon_id, start_datetime) values (91, 2003, datetime('now', 'localtime', '-2 hours'))");
		Run("click PartyButton1/button");
		Run("call MyPagePartyDetailPanel.OnClick_SortieButton");
		Run("click tabToggle1");
		string screen = Screen();
		Assert.Contains("specialDungeonSeriesButton(Clone)2001/nameText: 特別戦場\n", screen);
		Assert.DoesNotContain("残り", screen);
	}

	[Fact]
	public void SortieWithPortablesWritesTheLogThenGoesBackToMyPage()
	{
		ToMyPage();
		ToDungeon(0, 1001);
		string screen = Screen();
		Assert.Contains("dungeonName: 甲府城下", screen);
		Assert.Contains("dungeonDescription: 甲府の城下町", screen);
		// The check panel shows the dungeon's text, the estimated time and that no ticket is
		// needed.
		Assert.Contains("timeText: 約30秒", screen);
		Assert.Contains("ticketText: なし", screen);

		// 握り飯: 銀貨の3段階の次は金貨
		Run("click itemButtons0");
		Assert.Contains("itemButtons0/priceText: <color=#AFAFB0FF>銀30</color>", Screen());
		Run("click itemButtons0");
		Run("click itemButtons0");
		Run("click itemButtons0");
		// After four clicks the price of item 0 is shown in gold instead of silver.
		Assert.Contains("itemButtons0/priceText: <color=#E7BD2CFF>金1</color>", Screen());
		Run("click itemButtons1");
		Assert.Contains("silverText: 60", Screen());

		Run("call BattleFieldMapCheckDungeonPanel.OnClick_SortieButton");
		Assert.Contains("一番隊が甲府城下に出撃しました", Screen());
		// After the sortie, party 1 carries four of item 1 and has status 2 (out). adventure_point
		// is the silver and free_rg the gold, as the shortage test shows: one gold is spent (99
		// left) and 60 silver (940 left).
		Assert.Equal("4", Value("select item_1 from local_party_items where local_party_id = 1"));
		Assert.Equal("2", Value("select status from trn_party where id = 1"));
		Assert.Equal("99", Value("select free_rg from trn_player"));
		Assert.Equal("940", Value("select adventure_point from trn_player"));
		Assert.Equal("1001", Value("select mst_dungeon_id from local_dungeon_logs"));
		// The whole run is written at sortie time: eight detail rows and six local_dungeon_log_tx4
		// rows with logNo 2.
		Assert.Equal(8, Count("select * from local_dungeon_log_details"));
		Assert.Equal(6, Count("select * from local_dungeon_log_tx4 where logNo = 2"));

		Run("call SortieAnimationPanel.AnimationEnd");
		Assert.Equal("MyPage", Scene());
		// The party timer starts from 00:00 for this short run.
		Assert.Contains("PartyButton1/TimeText: 00:00:", Screen());
	}

	[Fact]
	public void ReturnAppliesTheResultThenShowsIt()
	{
		ToMyPage();
		Sortie(0, 1001);
		Due();
		// Due alone moves the party to status 3, before any tap.
		Assert.Equal("3", Value("select status from trn_party where id = 1"));

		Run("click PartyButton1/button");
		Assert.Contains("一番隊が甲府城下から帰還しました", Screen());
		Assert.Equal("1", Value("select status from trn_party where id = 1"));
		// Tapping applies the result: status 1, coin 11,000 + 300 = 11,300, all four characters at
		// level 2 with 120 exp, two item stacks, a release for 1002, and 50 kouken on 1001.
		Assert.Equal("11300", Value("select game_coin from trn_player"));
		Assert.Equal(4, Count("select * from trn_character_stack where level = 2 and exp = 120"));
		Assert.Equal(2, Count("select * from trn_item_stack"));
		Assert.Equal(1, Count("select * from trn_dungeon_release where mst_dungeon_id = 1002"));
		Assert.Equal(50, util.MonoSingleton<GameManager>.instance.koukenPointBase.GetDungeonKoukenPoint(1001));

		Run("call MyPageReturnAnimationPanel.AnimationEnd");
		string screen = Screen();
		// The result panel repeats these numbers. Next ends on MyPage because nobody was captured.
		Assert.Contains("ResultPanel/textMoney: <color=#975029>300</color>", screen);
		Assert.Contains("ResultPanel/textDrop: 握り飯、金創膏", screen);
		Assert.Contains("ResultPanel/textKouken: 50", screen);
		Assert.Contains("resultCharacters0/levelText: Lv.1→<color=#F7E60D>2</color>", screen);
		Run("call MyPageResultPanel.OnClick_NextButton");
		Assert.Equal("MyPage", Scene());
		Assert.Equal(0, Count("select * from local_capture_characters"));
	}

	[Fact]
	public void CheckRefusesShortSilverGoldOrTickets()
	{
		ToMyPage();
		// 20 silver is below the 30 silver of one portable, and 0 gold leaves nothing for the
		// gold-priced ones.
		SqliteManager.ExecuteNonQuery("update trn_player set adventure_point = 20, free_rg = 0");
		ToDungeon(0, 1001);
		Run("click itemButtons0");
		Run("call BattleFieldMapCheckDungeonPanel.OnClick_SortieButton");
		Assert.Contains("silverText: 30<color=#C32583>(不足)</color>", Screen());
		Assert.Contains("MessageText: 銀貨が不足しています", Screen());
		Run("click DialogButton");
		// Three more clicks make four portables, so the fourth costs gold and the refusal now
		// names gold.
		Run("click itemButtons0");
		Run("click itemButtons0");
		Run("click itemButtons0");
		Run("call BattleFieldMapCheckDungeonPanel.OnClick_SortieButton");
		Assert.Contains("MessageText: 金貨が不足しています", Screen());
		Run("click DialogButton");

		// 黒船来航は手形が1枚いる
		Run("call BattleFieldMapCheckDungeonPanel.OnClick_ReturnButton");
		Run("click tabToggle1");
		Run("call BattleFieldMapSpecialDungeonSeriesPanel.OnClick_DungeonButton specialDungeonSeriesButton(Clone)2001");
		// This dungeon needs one ticket and the account has none, so the sortie is refused.
		Run("call BattleFieldMapSpecialDungeonInfoPanel.OnClick_DungeonButton specialDungeonSeriesButton(Clone)2001");
		Assert.Contains("ticketText: 1枚<color=#C32583>(不足)</color>", Screen());
		Run("call BattleFieldMapCheckDungeonPanel.OnClick_SortieButton");
		Assert.Contains("MessageText: 通行手形が不足しています", Screen());
		// No refused sortie wrote a log.
		Assert.Equal(0, Count("select * from local_dungeon_logs"));
	}

	[Fact]
	public void LastDungeonButtonSortiesAgainWithTheSavedPortables()
	{
		ToMyPage();
		ToDungeon(0, 1001);
		Run("click itemButtons0");
		Run("call BattleFieldMapCheckDungeonPanel.OnClick_SortieButton");
		Run("call SortieAnimationPanel.AnimationEnd");
		Due();
		Return();

		Run("click PartyButton1/button");
		Run("call MyPagePartyDetailPanel.OnClick_SortieButton");
		// Tapping the last-dungeon button asks to sortie again to 甲府城下. Yes sends the party with
		// the saved portables and writes a second log row.
		Run("call BattleFieldNormalDungeonLastButton.OnPointerClick tap");
		Assert.Contains("<size=36>甲府城下</size>\\nに出撃します", Screen());
		Run("click YesButton");
		Assert.Contains("一番隊が甲府城下に出撃しました", Screen());
		Assert.Equal("940", Value("select adventure_point from trn_player"));
		Assert.Equal(2, Count("select * from local_dungeon_logs"));
	}

	[Fact]
	public void WeakPartyIsWipedAndComesBackInjured()
	{
		ToMyPage();
		// 一人きりの一番隊 (Lv1) は伏見街道 (難易度3) の最初の戦闘で全滅する
		SqliteManager.ExecuteNonQuery("update local_party_members set character_stack_id = 0 where party_index = 0 and position > 0");
		Sortie(1, 1011);
		// The wipe is already in the log at sortie: endDate comes before ddate, and there is one
		// detail of type 11.
		Assert.Equal(1, Count("select * from local_dungeon_logs where endDate < ddate"));
		Assert.Equal(1, Count("select * from local_dungeon_log_details where detailType = 11"));
		// Due(true) keeps ddate ahead of endDate, and the party status becomes 4.
		Due(true);
		Assert.Equal("4", Value("select status from trn_party where id = 1"));

		Run("click PartyButton1/button");
		Run("call MyPageReturnAnimationPanel.AnimationEnd");
		Assert.Contains("ResultPanel/textMoney: <color=#975029>0</color>", Screen());
		// 難易度に 2 足りない: 重篤. 初心者のままなので治療は無料
		Assert.Equal("2", Value("select dead_flg from trn_character_stack join local_party_members on character_stack_id = trn_character_stack.id where party_index = 0 and position = 0"));
		Assert.Equal(0, Count("select * from trn_dungeon_release where mst_dungeon_id = 1012"));
		Run("call MenuManager.ChangeSubScene Temple");
		Run("call TempleScene.ChangeSubScene Treatment");
		Assert.Contains("moneyText: 治療無料！", Screen());
	}

	[Fact]
	public void CapturedFoeIsQueuedAndTheResultGoesToCapture()
	{
		ToMyPage();
		// 伏見街道の2戦目は鬼の副長 (土方 歳三)
		Sortie(1, 1011);
		Due();
		Return();
		// A return that caught a foe ends on Capture instead of MyPage, with 10501 queued locally.
		Assert.Equal("Capture", Scene());
		Assert.Equal("10501", Value("select mst_character_id from local_capture_characters"));
	}

	[Fact]
	public void GiveUpBringsThePartyBackAndDropsItsLog()
	{
		ToMyPage();
		Sortie(0, 1001);
		Run("click PartyButton1/button");
		// Giving up with Yes brings the party home (status 1) and drops the local log. Coin stays
		// at 11,000, so no result is applied.
		Run("call MyPagePartyDetailPanel.OnClick_EscapeButton");
		Run("click YesButton");
		Assert.Contains("MessageText: 撤退を実行しました.", Screen());
		Assert.Equal("1", Value("select status from trn_party where id = 1"));
		Assert.Equal(0, Count("select * from local_dungeon_logs"));
		Assert.Equal("11000", Value("select game_coin from trn_player"));
	}

	[Fact]
	public void InstantReturnShowsItsPriceAndIsRefusedWhenGoldIsShort()
	{
		ToMyPage();
		Sortie(0, 1001);
		Run("click PartyButton1/button");
		// An instant return costs 1 gold. With free_rg 0 it is refused; with 100 it goes through,
		// leaving 99 and applying the normal result (coin 11,300).
		Run("call MyPagePartyDetailPanel.OnClick_ComebackButton");
		Assert.Contains("必要 : 金貨 1 枚", Screen());
		SqliteManager.ExecuteNonQuery("update trn_player set free_rg = 0");
		Run("click YesButton");
		Assert.Contains("MessageText: 金貨が不足しています", Screen());
		Run("click DialogButton");

		SqliteManager.ExecuteNonQuery("update trn_player set free_rg = 100");
		Run("call MyPagePartyDetailPanel.OnClick_ComebackButton");
		Run("click YesButton");
		Assert.Contains("一番隊が甲府城下から帰還しました", Screen());
		Assert.Equal("99", Value("select free_rg from trn_player"));
		Assert.Equal("11300", Value("select game_coin from trn_player"));
	}

	[Fact]
	public void LogListsTheRunItsPagesAndRetryRewritesIt()
	{
		ToMyPage();
		Sortie(0, 1001);
		Due();
		Return();
		Run("click PartyButton1/button");
		Run("call MyPagePartyDetailPanel.OnClick_LastLogButton");
		// Scene joins the loaded scene names with commas, so the log opens as an added scene over
		// MyPage.
		Assert.Equal("MyPage,Log", Scene());
		string screen = Screen();
		Assert.Contains("subTitle/message: ◆出撃ログ　<size=24>一番隊戦記</size>", screen);
		// The log lists all eight stages, from arrival to the end of the run.
		Assert.Contains("titleText: 【第1陣】到着", screen);
		Assert.Contains("detailText: 浪士と交戦した", screen);
		Assert.Contains("detailText: 宝箱から握り飯を手に入れた", screen);
		Assert.Contains("titleText: 【第8陣】遠征終了", screen);

		// 戦闘の記録: 合戦と勝利の2頁 (初めの一押しは置き物のパネルを作るだけなので閉じてから)
		Run("call LogButton[1].OnClick_LogButton");
		Run("call DetailLogPanel.Close");
		Run("call LogButton[1].OnClick_LogButton");
		screen = Screen();
		// The battle record has two pages, and OnClick_BattleLogPage 2 turns to the second.
		Assert.Contains("pageText: 1/2", screen);
		Assert.Contains("浪士が現れた！", screen);
		Run("call DetailLogPanel.OnClick_BattleLogPage 2");
		Assert.Contains("pageText: 2/2", Screen());
		Assert.Contains("敵を討ち果たした！", Screen());
		Run("call DetailLogPanel.OnClick_ReturnButton");

		// 書きかけの記録 (遠征終了が無い) は再取得して書き直す
		SqliteManager.ExecuteNonQuery("delete from local_dungeon_log_details where detailType = 14");
		Run("call LogScene.OnClick_ReturnButton");
		Assert.Equal("MyPage", Scene());
		// A log missing its type-14 detail makes the last-log button offer to fetch it again. Yes
		// rewrites eight details and keeps a single log row for 1001.
		Run("call MyPagePartyDetailPanel.OnClick_LastLogButton");
		Assert.Contains("ログの再取得を行います", Screen());
		Run("click YesButton");
		Assert.Contains("titleText: 【第8陣】遠征終了", Screen());
		Assert.Equal(8, Count("select * from local_dungeon_log_details"));
		Assert.Equal("1001", Value("select mst_dungeon_id from local_dungeon_logs"));
		Assert.Equal(1, Count("select * from local_dungeon_logs"));
	}
}
