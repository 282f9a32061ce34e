/*
 * Covers the start screen, the daily login bonus, the menu bar, the navigator and the option
 * screens for a new account. Each test first sets the server record or the local tables, then
 * loads a scene or calls a handler. It checks screen text, PlayerPrefsHelper values, local rows
 * and ServerPlayer. DailyLoginBonusOncePerDay resets the player loop and logs in again so that the
 * later login acts as a new session.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 4: start screen, login bonus, menu bar, navigator, options and settings.
public class StartTests : GameTest
{

	private static T Placeholder<T>(string name) where T : Component
	{
		// GameObject.Find also accepts paths such as navigator/message; a missing object makes
		// this throw instead of returning null.
		return GameObject.Find(name).GetComponent<T>();
	}

	[Fact]
	public void StartScreenShowsContributionPointsAndTheNavigatorLine()
	{
		NewAccount();
		// Contribution entries of 100 and 400 add up to 500 points, so the 300 reward is marked
		// reached and the 1,000 reward is not.
		ServerPlayer.kouken["1001"] = 100;
		ServerPlayer.kouken["1002"] = 400;
		Start("Start");

		string screen = Screen();
		Assert.Contains("Start/totalKoukenPt: 500 ポイント", screen);
		Assert.Contains("300ポイント\\n　金貨×10（達成済！）", screen);
		Assert.Contains("1,000ポイント\\n　銭貨×5,000\n", screen);
		Assert.Equal(0.1f, Placeholder<Slider>("totalKoukenPtSlider").value);
		Assert.Equal(2f / 6, Placeholder<Slider>("dungeonSeriesSet0/slider").value);
		Assert.False(GameManager.instance.isBeginner);

		// 初日: 初ログインの一言 (一度きり) を話した後, 演出の終わりに次の一言 (期間) に替わる. 吹き出しを押しても替わらない
		Assert.Contains("Start/navigator/charaName: 結城 鈴", screen);
		Assert.Contains("Start/navigator/message: 天下泰平祭の開催中です。この機会をお見逃しなく！", screen);
		// Line id 19 is recorded as spoken exactly once.
		Assert.Equal(1, Count("select * from local_navigator_talk where id = 19 and recorder_count = 1"));
		Run("call Navigator.OnClickFukidashi");
		Assert.Contains("天下泰平祭の開催中です", Screen());
	}

	[Fact]
	public void StartButtonGoesToTheBonusThenMyPageOrCapture()
	{
		NewAccount();
		// The first start of the day goes to the bonus, and a second start the same day goes to My
		// Page; once local_capture_characters has a row, the button goes to Capture instead.
		Run("call StartScene.OnClick_StratButton");
		Assert.Equal("ContinuationBonus", Scene());

		Start("Start");
		Run("call StartScene.OnClick_StratButton");
		Assert.Equal("MyPage", Scene());

		SqliteManager.ExecuteNonQuery("insert into local_capture_characters (id, mst_character_id) values (1, 10501)");
		Start("Start");
		Run("call StartScene.OnClick_StratButton");
		Assert.Equal("Capture", Scene());
	}

	[Fact]
	public void DailyLoginBonusOncePerDay()
	{
		NewAccount();
		// Local and server coins agree at 11,000 before the first start.
		Assert.Equal("11000", Value("select game_coin from trn_player"));
		Assert.Equal(11000, (int)ServerPlayer.trn_player["game_coin"]);
		Run("call StartScene.OnClick_StratButton");
		Assert.Contains("ContinuationBonus/todayPanel/message: 累計ログイン<size=50>1日目</size>報酬", Screen());
		Assert.Contains("銭貨×1000 獲得！", Screen());
		Run("call ContinuationPanel.OnClick_StratButton");
		Assert.Contains("ContinuationBonus/nextPanel/message: 銀貨×100\r\\n　　<size=36>がもらえるまで</size>", Screen());
		Assert.Contains("ContinuationBonus/nextPanel/message2: あと<size=100>1</size>日", Screen());
		Run("call ContinuationPanel.OnClick_StratButton");
		Assert.Equal("MyPage", Scene());

		// 同じ日の二度目は無い
		PlayerLoop.Reset();
		Start("Title");
		Login();
		Assert.False(PlayerPrefsHelper.IsContinuationBonus);
		Assert.Equal("11000", Value("select game_coin from trn_player"));

		// 別の日: 8 日目は 7 日の表の 1 日目に戻る
		ServerPlayer.last_login_date = "2000-01-01";
		ServerPlayer.continue_days = 7;
		PlayerLoop.Reset();
		Start("Title");
		Login();
		Assert.True(PlayerPrefsHelper.IsContinuationBonus);
		Assert.Equal(8, PlayerPrefsHelper.TotalContinueDays);
		Assert.Equal("12000", Value("select game_coin from trn_player"));
	}

	[Fact]
	public void MenuBarShowsThePlayerAndChangesSubScenes()
	{
		NewAccount();
		// RG shows 10, the sum of free_rg 7 and charge_rg 3; the other values are shown with
		// separators and leading padding.
		SqliteManager.ExecuteNonQuery("update trn_player set game_coin = 12345, free_rg = 7, charge_rg = 3, adventure_point = 42");
		Run("call MenuManager.ChangeSubScene Option");
		Assert.Equal("Option", Scene());
		string screen = Screen();
		Assert.Contains("MenuManager/PlayerNameText: 無名の侍", screen);
		Assert.Contains("MenuManager/ClanNameText: 無所属", screen);
		Assert.Contains("MenuManager/GameCoinText:     12,345", screen);
		Assert.Contains("MenuManager/RGText:      10", screen);
		Assert.Contains("MenuManager/AdventurePointText:     42", screen);

		// 初心者の矢印: 依頼所を指し, 依頼所へ行くと消え, ほかへ行くとまた出る
		Transform questArrow = GameObject.Find("allowQuestContainer").transform;
		Assert.Equal(1, questArrow.childCount);
		Run("call MenuManager.ChangeSubScene Quest");
		Assert.Equal(0, questArrow.childCount);
		Run("call MenuManager.ChangeSubScene Shop");
		Assert.Equal(1, questArrow.childCount);

		// Setting dead_flg to 3 on a single character is enough for the temple badge to count 1.
		SqliteManager.ExecuteNonQuery("update trn_character_stack set dead_flg = 3 where id = (select min(id) from trn_character_stack)");
		Run("call MenuManager.ChangeSubScene Temple");
		Assert.Contains("MenuManager/templeCount: 1", Screen());
		Assert.True(GameObject.Find("templeFukidashi").activeSelf);
		// A count of 120 is shown capped at 99, and IsQuestClear is set.
		Run("call MenuManager.SetQuestClearCount 120");
		Assert.Contains("MenuManager/questCount: 99", Screen());
		Assert.True(MenuManager.instance.IsQuestClear);
	}

	[Fact]
	public void NavigatorTapShowsTheNextLineAndRecordsTalks()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene Temple");
		Assert.Contains("Temple/navigator/charaName: 了然", Screen());
		// Counts the recorded talks whose word row is at place 12; the visit must record at least
		// one.
		int talks = Count("select * from local_navigator_talk join mst_navigator_words using (id) where place = 12");
		Assert.True(talks > 0);

		Run("call Navigator.OnClickFukidashi");
		// The line shown after the tap must match exactly one word row of navigator 10201 at place
		// 12 with content 1.
		string line = Placeholder<Text>("navigator/message").text;
		Assert.Equal(1, Count("select * from mst_navigator_words where mst_navigator_id = 10201 and place = 12 and content = 1 and words = '" + line + "'"));
	}

	[Fact]
	public void OptionsOpenWebViewsAndTheReview()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene Option");
		Run("call OptionScene.OnClick_HelpButton");
		// Each button passes its URL to the web view, and the last URL it received is checked.
		Assert.Equal(URL.HELP, WebViewObject.LastUrl);
		Run("call OptionScene.OnClick_AgreementButton");
		Assert.Equal(URL.AGREEMENT, WebViewObject.LastUrl);
		Run("call OptionScene.OnClick_PercentageButton");
		Assert.Equal(URL.PERCENTAGE, WebViewObject.LastUrl);

		// 星 3 つは送らない, 5 つで登録. 登録を覚えるので二度目からは送らない
		GameObject store = GameObject.Find("storeButton");
		// The star argument counts from zero, so 2 means three stars and 4 means five.
		foreach (int star in new[] { 2, 4, 4 })
		{
			Run("call OptionScene.OnClick_ReviewButton");
			Assert.False(store.activeSelf);
			Run("call ReviewDialog.OnClick_StarButton " + star);
			Run("call ReviewDialog.OnClick_ReviewButton");
			Assert.Equal(star == 4, ServerPlayer.reviewed);
			Assert.Equal(star == 4, store.activeSelf);
		}
		// The registration is remembered in PlayerPrefsHelper.RegisterFlag.
		Assert.Equal((int)Dialog.RegisterFlag.Registered, PlayerPrefsHelper.RegisterFlag);
		string opened = null;
		// The handler records the URL that the store button opens.
		Application.onOpenURL += url => opened = url;
		Run("call ReviewDialog.OnClick_StoreButton");
		Assert.Equal(URL.STORE, opened);
	}

	[Fact]
	public void SettingsKeepVolumesSwitchesAndForceReturnParties()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene Option");
		Run("call OptionScene.ChangeSubScene Setting");
		Assert.Contains("Setting/returnNotificationText: ON", Screen());

		// One notification is scheduled before the toggle; turning return notifications off
		// removes it and stops later pushes from being scheduled.
		NotificationHelper.LocalPush("帰還", DateTime.Now.AddHours(1));
		Assert.Single(LocalNotification.Scheduled);
		Run("click returnNotificationToggle");
		Run("click deviceShakeToggle");
		Assert.Contains("Setting/returnNotificationText: OFF", Screen());
		Assert.Contains("Setting/deviceShakeText: OFF", Screen());
		// Turning device shake off stores 0.
		Assert.Equal(0, PlayerPrefsHelper.DeviceShake);
		Assert.Empty(LocalNotification.Scheduled);
		NotificationHelper.LocalPush("帰還", DateTime.Now.AddHours(1));
		Assert.Empty(LocalNotification.Scheduled);

		Run("type SettingScene.bgmSlider 0.25");
		Run("call SettingScene.OnValueChange_BGMVolume");
		Run("type SettingScene.seSlider 0.5");
		Run("call SettingScene.OnValueChange_SEVolume");
		// Loading the scene again shows the saved volumes, 0.25 and 0.5, and the notification
		// switch still off.
		Start("Setting");
		Assert.Equal(0.25f, Placeholder<Slider>("bgmSlider").value);
		Assert.Equal(0.5f, Placeholder<Slider>("seSlider").value);
		Assert.Contains("Setting/returnNotificationText: OFF", Screen());

		// 強制帰還: いいえなら何もしない, はいで全部隊が待機に戻り出撃ログが消える
		SqliteManager.ExecuteNonQuery("update trn_party set status = 2");
		SqliteManager.ExecuteNonQuery("insert into local_dungeon_logs (trn_party_id, mst_dungeon_id) values (1, 1001)");
		Run("call SettingScene.OnClick_ForceReturnButton");
		Run("click NoButton");
		// All ten parties stay out after No; after Yes all ten are back at status 1 and the
		// dungeon log is gone.
		Assert.Equal(10, Count("select * from trn_party where status = 2"));
		Run("call SettingScene.OnClick_ForceReturnButton");
		Run("click YesButton");
		Assert.Contains("全部隊を強制帰還しました", Screen());
		Assert.Equal(10, Count("select * from trn_party where status = 1"));
		Assert.Equal(0, Count("select * from local_dungeon_logs"));
		Run("click DialogButton");

		Run("call SettingScene.OnClick_ReturnButton");
		Assert.Equal("Option", Scene());
	}

	[Fact]
	public void PlayerInfoRenamesThePlayerAndTheClan()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene Option");
		Run("call PlayerInfo.Open");
		Run("call PlayerInfo.OnClick_EditNameButton");
		string[][] refused =
		{
			new[] { "坂本_", "使用できない文字が含まれています" },
			new[] { "", "名前を入力してください" },
		};
		// After each refused name the server name is still 無名の侍.
		foreach (string[] c in refused)
		{
			Run("type PlayerInfo.NameInputField " + c[0]);
			Run("call PlayerInfo.OnClick_ChangeName");
			Assert.Contains(c[1], Screen());
			Run("click DialogButton");
			Assert.Equal("無名の侍", (string)ServerPlayer.trn_player["name"]);
		}

		Run("type PlayerInfo.NameInputField 坂本");
		Run("call PlayerInfo.OnClick_ChangeName");
		Assert.Contains("局長の名前を変更しました", Screen());
		Run("click DialogButton");
		Run("call PlayerInfo.OnClick_EditClanNameButton");
		Run("type PlayerInfo.ClanNameInputField 海援隊");
		Run("call PlayerInfo.OnClick_ChangeClan");
		Run("click DialogButton");

		string screen = Screen();
		// The new names show in both the panel and the menu bar; the player name is checked in the
		// local table and the clan name on the server.
		Assert.Contains("Option/PlayerInfo/textName: 坂本", screen);
		Assert.Contains("Option/PlayerInfo/textClan: 海援隊", screen);
		Assert.Contains("MenuManager/PlayerNameText: 坂本", screen);
		Assert.Contains("MenuManager/ClanNameText: 海援隊", screen);
		Assert.Equal("坂本", Value("select name from trn_player"));
		Assert.Equal("海援隊", (string)ServerPlayer.trn_player["clan_name"]);
	}

	[Fact]
	public void TakeOverIdIsIssuedAndCopied()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene Option");
		Run("call OptionChangeOverPanel.Open");
		Run("call OptionChangeOverPanel.OnClick_ChangeOverButton");
		// The issued take-over ID is the server password, and the copy button places it in the
		// system clipboard.
		Assert.Contains("Option/OptionChangeOverPanel/passwordText: " + ServerPlayer.password, Screen());
		Run("call OptionChangeOverPanel.OnClick_CopyButton");
		Assert.Equal(ServerPlayer.password, GUIUtility.systemCopyBuffer);
		Assert.Contains("引き継ぎIDをコピーしました", Screen());
	}
}
