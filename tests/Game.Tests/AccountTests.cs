/*
 * Drives account screens through console commands and checks both the screen text and the local
 * SQLite tables. The first test goes from the title through the terms and the tutorial slides to
 * registration, checks the rows a new player gets, and checks that a later login downloads the
 * masters and that a restart then goes straight to Start. Other tests check four things: masters
 * written under a German culture keep a dot decimal, the register form refuses bad input, a
 * take-over password restores the account in an empty data folder, and the player-system panel's
 * sync, full sync and cache clear act on the local database and the asset cache.
 */
using System;
using UnityEngine;
using Xunit;

// Issue 3: register, login, Loading, take-over, sync.
public class AccountTests : GameTest
{
	[Fact]
	public void NewPlayerRegistersThenLoginDownloadsTheMasters()
	{
		Start("Title");
		Run("call TitleScene.OnClick_StartButton");
		Run("call TitleScene.OnClick_TermsYes");
		Run("call TutorialSlideScene.OnClick_Next");
		Run("call TutorialSlideScene.OnClick_Next");
		Run("call TutorialSlideScene.OnClick_Next");
		// Exactly three OnClick_Next calls are expected to leave the slides. A different slide
		// count would fail here before registration starts.
		Assert.Equal("Tutorial", Scene());
		Run("type TutorialScene.NameIuputField 坂田");
		Run("call TutorialScene.OnClick_RegisterButton");
		Assert.Contains("Tutorial/textName: 坂田", Screen());
		Run("call TutorialScene.OnClick_RegisterYesButton");

		// Registration must have stored a login id on the device. ServerPlayer and Api in GameTest
		// find the server account through it.
		Assert.False(string.IsNullOrEmpty(Device.LoginId));
		Assert.Equal("坂田", Value("select name from trn_player"));
		// A new account has ten parties and four starting characters. Each of the four is in the
		// stack, unit and book tables, and all four are seated in party_index 0 with a nonzero
		// character_stack_id.
		Assert.Equal(10, Count("select * from trn_party"));
		Assert.Equal(4, Count("select * from trn_character_stack"));
		Assert.Equal(4, Count("select * from trn_player_unit"));
		Assert.Equal(4, Count("select * from trn_character_book"));
		Assert.Equal(4, Count("select * from local_party_members where party_index = 0 and character_stack_id > 0"));

		Run("call TutorialScene.OnClick_End");
		Assert.Equal("Title", Scene());
		// Login presses start and waits. The masters are then present (8 characters) and the
		// stored master version is "1".
		Login();
		Assert.Equal("Start", Scene());
		Assert.Equal(8, Count("select * from mst_character"));
		Assert.Equal("1", Device.MstVersion);

		// 二度目は更新が無いので Loading を通らない
		PlayerLoop.Reset();
		// The device now holds a login id, so one press of start reaches Start with no terms or
		// tutorial step.
		Start("Title");
		Run("call TitleScene.OnClick_StartButton");
		Assert.Equal("Start", Scene());
	}

	[Fact]
	public void MastersAreWrittenOnADeviceWithACommaDecimalSeparator()
	{
		// The culture is saved and restored in finally, so a failing NewAccount cannot leave de-DE
		// set for the tests that run after it in the same process.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			NewAccount();
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
		// Under de-DE the number 1.2 would format as 1,2, so reading "1.2" shows the rate was
		// written without the device's separator. The 12 dungeon rows show the master download
		// still finished.
		Assert.Equal("1.2", Value("select rate from mst_cost_rate where id = 2"));
		Assert.Equal(12, Count("select * from mst_dungeon"));
	}

	[Fact]
	public void RegisterFormRefusesBadInput()
	{
		// StartButton is not pressed here. TermsYes is called directly, and Skip jumps past the
		// slides to the form, whose name field already holds a default name.
		Start("Title");
		Run("call TitleScene.OnClick_TermsYes");
		Run("call TutorialSlideScene.OnClick_Skip");
		Assert.Contains("無名の侍", UnityEngine.Object.FindObjectOfType<TutorialScene>().GetComponentInChildren<UnityEngine.UI.InputField>().text);

		// Each case holds a field, the text typed into it, and the expected error. The cases are
		// an empty name, a name containing an underscore, and a birth month of 13.
		string[][] cases =
		{
			new[] { "NameIuputField", "", "入力された文字は不正です" },
			new[] { "NameIuputField", "侍_", "使用できない文字が含まれています" },
			new[] { "BirthMonthInputField", "13", "入力した誕生日が不正です" },
		};
		foreach (string[] c in cases)
		{
			// Each case restarts Tutorial, so text typed in one case does not carry into the next.
			Start("Tutorial");
			Run("type TutorialScene." + c[0] + " " + c[1]);
			Run("call TutorialScene.OnClick_RegisterButton");
			Assert.Contains(c[2], Screen());
			// PanelInput still exists, which shows the form stayed open after the refusal.
			// DialogButton then dismisses the error before the next case.
			Assert.NotNull(GameObject.Find("PanelInput"));
			Run("click DialogButton");
		}
	}

	[Fact]
	public void TakeOverOnAnotherDevice()
	{
		NewAccount();
		string loginId = Device.LoginId;
		// The take-over password is issued by calling the server API directly under this login id,
		// before the device is replaced.
		string password = Api("player/changeover")["trn_change_over"]["password"].ToString();

		// 新しい端末
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
		// A new data folder plus a reset of the loop and the database gives an empty second
		// device. The server, with the account on it, keeps running.
		PlayerLoop.Reset();
		SqliteManager.Reset();
		Start("Title");
		Run("call TitleScene.OnClick_ChangeOverButton");
		// abc-1 fails the alphanumeric rule. WRONG1 passes that rule and is then refused as a
		// wrong take-over id.
		Run("type TitleChangeOverPanel.PasswordInputField abc-1");
		Run("call TitleChangeOverPanel.OnClick_ChangeOverButton");
		Assert.Contains("入力できるのは半角英数字のみです", Screen());
		Run("click DialogButton");
		Run("type TitleChangeOverPanel.PasswordInputField WRONG1");
		Run("call TitleChangeOverPanel.OnClick_ChangeOverButton");
		Assert.Contains("引き継ぎIDが違います", Screen());
		Run("click DialogButton");

		Run("type TitleChangeOverPanel.PasswordInputField " + password);
		Run("call TitleChangeOverPanel.OnClick_ChangeOverButton");
		// A successful take-over writes the original login id to the new device before the sync
		// runs.
		Assert.Equal(loginId, Device.LoginId);
		Run("click DialogButton");
		// The wait gives the sync time to finish. The character stacks and the first party are
		// then back from the server.
		Run("wait 10");
		Assert.Contains("同期が完了しました", Screen());
		Assert.Equal(4, Count("select * from trn_character_stack"));
		Assert.Equal(4, Count("select * from local_party_members where party_index = 0 and character_stack_id > 0"));
		Run("click DialogButton");
		Assert.Equal("Title", Scene());
		Assert.False(PlayerPrefsHelper.IsPlayerDataSync);
	}

	[Fact]
	public void PlayerSystemPanelSyncsAndClears()
	{
		NewAccount();
		// Deleting the local stacks makes the sync visible: the count returns to 4 only if the
		// stacks are downloaded again.
		SqliteManager.ExecuteNonQuery("delete from trn_character_stack");
		PlayerLoop.Reset();
		Start("Title");
		Run("call TitleScene.OnClick_PlayerSystemButton");
		Run("call TitlePlayerSystemPanel.OnClick_SyncButton");
		Run("click YesButton");
		Run("wait 10");
		Assert.Contains("同期が完了しました", Screen());
		Assert.Equal(4, Count("select * from trn_character_stack"));
		Run("click DialogButton");

		// 全同期: ローカルDB とマスタバージョンとキャッシュを消して全部落とし直す
		SqliteManager.ExecuteNonQuery("insert into local_navigator_talk (id, character_id, recorder_count) values (99, 1, 1)");
		// The row inserted above exists only locally, so its absence after the full sync shows
		// that the local database was cleared rather than merged.
		Run("call TitleScene.OnClick_PlayerSystemButton");
		Run("call TitlePlayerSystemPanel.OnClick_AllSyncButton");
		Run("click YesButton");
		Run("wait 10");
		Run("click DialogButton");
		Assert.Equal(0, Count("select * from local_navigator_talk where id = 99"));
		// The master version was cleared, so this login downloads the masters again.
		Login();
		Assert.Equal("Start", Scene());
		Assert.Equal(8, Count("select * from mst_character"));

		// The cache key is the bundle base path plus the name plus .unity3d, with the master's
		// Hash as the version. Login must have cached it.
		mst.mst_AssetBundle icon = AssetBundleDatabase.GetMstAssetBundle("icon/icon");
		Assert.True(Caching.IsVersionCached(URL.GetAssetBundlePath + icon.name + ".unity3d", icon.Hash));
		PlayerLoop.Reset();
		Start("Title");
		Run("call TitleScene.OnClick_PlayerSystemButton");
		// The cache-clear button removes that cached version, and the check after it confirms
		// this.
		Run("call TitlePlayerSystemPanel.OnClicK_CacheClearButton");
		Assert.False(Caching.IsVersionCached(URL.GetAssetBundlePath + icon.name + ".unity3d", icon.Hash));
	}
}
