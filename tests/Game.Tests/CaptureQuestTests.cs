/*
 * Covers the capture screen and the quest list. Capture seeds a captive on both sides, as a record
 * on the server player and a row in local_capture_characters. Pressing start with such rows goes
 * to Capture, where each captive is either taken in or sent away, one at a time, until MyPage.
 * Cancelling a capture removes only the local row. The quest tests order, cancel and collect
 * quests, and use ServerPlayer.returns++ as a party return that completes every ordered quest.
 * They also check the limit of three orders and the review dialog that follows collecting a given
 * quest.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Issue 7: capture and quests.
public class CaptureQuestTests : GameTest
{
	// サーバーの持つこのプレイヤーの状態 (帰還や捕縛は別の画面の仕事なので, ここで直に足す)
	// 帰還で捕縛した志士: サーバーの記録と, 端末が DUNGEON_FINISH の capture_stack から書く行
	private static void Capture(int id, int mstCharacterId, string words)
	{
		// The same id is used as trn_hobaku_id in the server record and as the first argument of
		// the local row, so both describe one captive.
		ServerPlayer.captures.Add(new JsonObject { ["trn_hobaku_id"] = id.ToString(), ["mst_character_id"] = mstCharacterId, ["words"] = words, ["name"] = "", ["state"] = "1" });
		new local.local_capture_characters(id.ToString(), mstCharacterId, words).InsertDatabase();
	}

	[Fact]
	public void CapturedCharactersJoinOrLeaveThenMyPage()
	{
		NewAccount();
		Capture(901, 10401, "わしを捕らえるとは、なかなかやるのう。");
		Capture(902, 10601, "……斬るなら斬れ。");
		// The continuation bonus flag is cleared before start is pressed, and the test then
		// expects the Capture scene directly.
		PlayerPrefsHelper.IsContinuationBonus = false;
		Run("call StartScene.OnClick_StratButton");
		Assert.Equal("Capture", Scene());
		Assert.Contains("Capture/nameText: 坂本 龍馬", Screen());
		Assert.Contains("Capture/messageText: わしを捕らえるとは、なかなかやるのう。", Screen());
		// 防御成長 2 の龍馬は星 3 つ
		Assert.Equal(3, CountStars("star(Clone)"));
		// Five star slots in total: three lit and two dark.
		Assert.Equal(2, CountStars("star_dark(Clone)"));

		// AnimationEnd ends the intro before the choice. The assertions that follow show that
		// OnClick_Capture 1 takes the captive in and 2 sends them away.
		Run("call CaptureAnimationPanel.AnimationEnd");
		Run("call CaptureScene.OnClick_Capture 1");
		Run("call CaptureAnimationPanel.AnimationFadeoutEnd");
		Assert.Contains("坂本 龍馬\\nが仲間になった", Screen());
		// Taking Ryoma in adds his stack, a fifth player unit and his book entry. One local
		// capture row is left, the next captive.
		Assert.Equal(1, Count("select * from trn_character_stack where mst_character_id = 10401"));
		Assert.Equal(5, Count("select * from trn_player_unit"));
		Assert.Equal(1, Count("select * from trn_character_book where id = 10401"));
		Assert.Equal(1, Count("select * from local_capture_characters"));

		Run("click DialogButton");
		Assert.Contains("Capture/nameText: 沖田 総司", Screen());
		Assert.Contains("Capture/messageText: ……斬るなら斬れ。", Screen());
		Assert.True(GameObject.Find("buttonLayout").activeSelf);
		Run("call CaptureScene.OnClick_Capture 2");
		Run("call CaptureAnimationPanel.AnimationFadeoutEnd");
		// Sending the captive away pays 1000 coin and one 40001 item, so coin goes from 11,000 to
		// 12,000. After both answers the server list is empty.
		Assert.Contains("銭1000</color>を受け取った\\n握り飯を受け取った\\n\\n沖田 総司\\nは去っていった", Screen());
		Assert.Contains("GameCoinText:     12,000", Screen());
		Assert.Equal("1", Value("select count from trn_item_stack where mst_item_id = 40001"));
		Assert.Equal(0, Count("select * from trn_character_stack where mst_character_id = 10601"));
		Assert.Empty(ServerPlayer.captures);

		Run("click DialogButton");
		// No captive is left, so closing the dialog leads to MyPage.
		Assert.Equal("MyPage", Scene());

		// 褒美の無い答え (achievement 無し) でも志士は去っていく
		new local.local_capture_characters("903", 10601, "……").InsertDatabase();
		// Capture is re-entered through the menu, and CaptureCallback is fed a result whose
		// move_player_data is all zero. The leave message must still appear.
		Run("call MenuManager.ChangeSubScene Capture");
		Object.FindObjectOfType<CaptureScene>().CaptureCallback("{\"hobaku_result\":{\"name\":\"沖田 総司\",\"words\":\"さらばだ。\",\"move_player_data\":{\"game_coin\":\"0\",\"free_rg\":\"0\",\"charge_rg\":\"0\",\"adventure_point\":\"0\"}}}");
		Run("call CaptureAnimationPanel.AnimationFadeoutEnd");
		Assert.Contains("沖田 総司\\nは去っていった", Screen());
	}

	private static int CountStars(string name)
	{
		// Counts only the direct children of statusStarArea0 with the given clone name, because
		// enumerating a Transform yields its children.
		return GameObject.Find("statusStarArea0").transform.Cast<Transform>().Count(child => child.gameObject.name == name);
	}

	[Fact]
	public void CancelDropsACaptureWithoutTheServer()
	{
		NewAccount();
		Capture(903, 10501, "俺を縛って何をする気だ。");
		PlayerPrefsHelper.IsContinuationBonus = false;
		Run("call StartScene.OnClick_StratButton");
		// The first cancel is refused with No and the row stays. The second is confirmed: the row
		// goes and the scene moves to MyPage, while the server keeps its one capture and nobody
		// joins.
		Run("call CaptureScene.OnClick_Cancel");
		Assert.Contains("捕縛取り消し確認", Screen());
		Run("click NoButton");
		Assert.Equal(1, Count("select * from local_capture_characters"));

		Run("call CaptureScene.OnClick_Cancel");
		Run("click YesButton");
		Assert.Equal(0, Count("select * from local_capture_characters"));
		Assert.Equal("MyPage", Scene());
		Assert.Single(ServerPlayer.captures);
		Assert.Equal(4, Count("select * from trn_character_stack"));
	}

	// 一覧のセル (プレハブの置き物は quest を持たない)
	private static List<QuestCellButton> Cells()
	{
		return Object.FindObjectsOfType<QuestCellButton>().Where(cell => cell.quest != null).ToList();
	}

	private static QuestCellButton Cell(string title)
	{
		// Returns null when no cell has that title; the tests use this to check that a collected
		// quest left the list.
		return Cells().FirstOrDefault(cell => cell.quest.title == title);
	}

	[Fact]
	public void QuestsStartCancelClearAndReward()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene Quest");
		// A new account lists twelve quests, and 初陣 starts as None.
		Assert.Equal(12, Cells().Count);
		Assert.Equal((int)def.QuestStatus.None, Cell("初陣").quest.clear_flag);

		Run("call QuestScene.OnClick_QuestCellButton 初陣");
		Assert.Contains("報酬</color>\\n銭貨×500", Screen());
		// Ordering sets Progress, raises the count to 1/3 and closes the detail panel.
		Run("call QuestScene.OnClick_ExeQuestButton");
		Assert.Equal((int)def.QuestStatus.Progress, Cell("初陣").quest.clear_flag);
		Assert.Contains("受注数 1/3", Screen());
		Assert.Null(GameObject.Find("detailPanel"));

		// Ordering 縁を結ぶ twice cancels it: its status goes back to None and the count stays at 1/3.
		Run("call QuestScene.OnClick_QuestCellButton 縁を結ぶ");
		Run("call QuestScene.OnClick_ExeQuestButton");
		Run("call QuestScene.OnClick_QuestCellButton 縁を結ぶ");
		Run("call QuestScene.OnClick_ExeQuestButton");
		Assert.Equal((int)def.QuestStatus.None, Cell("縁を結ぶ").quest.clear_flag);
		Assert.Contains("受注数 1/3", Screen());

		// どこかの部隊が帰還すると, 受注中の依頼は達成
		ServerPlayer.returns++;
		// Leaving and reopening Quest reloads the list, so the Complete status shows and the menu
		// badge counts one quest to collect.
		Run("call MenuManager.ChangeSubScene MyPage");
		Run("call MenuManager.ChangeSubScene Quest");
		Assert.Equal((int)def.QuestStatus.Complete, Cell("初陣").quest.clear_flag);
		Assert.Contains("MenuManager/questCount: 1", Screen());
		// Collecting 初陣 pays 500 coin: 11,000 + 500 = 11,500, both on screen and in trn_player.
		Run("call QuestScene.OnClick_QuestCellButton 初陣");
		Assert.Contains("銭貨×500\\nを受け取りました", Screen());
		Assert.Contains("GameCoinText:     11,500", Screen());
		Assert.Equal("11500", Value("select game_coin from trn_player"));
		Run("click DialogButton");
		// A collected quest leaves the list, which drops to 11. RegisterFlag stays 0 after this
		// quest.
		Assert.Null(Cell("初陣"));
		Assert.Equal(11, Cells().Count);
		Assert.Equal(0, PlayerPrefsHelper.RegisterFlag);
	}

	[Fact]
	public void QuestTenOffersAReviewAndOrdersAreCapped()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene Quest");
		// Three orders reach the limit, so the fourth order (宝玉の輝き) is refused with a dialog and
		// stays None.
		foreach (string title in new[] { "東海を駆ける", "京へ上る", "刃を研ぐ", "宝玉の輝き" })
		{
			Run("call QuestScene.OnClick_QuestCellButton " + title);
			Run("call QuestScene.OnClick_ExeQuestButton");
		}
		Assert.Contains("一度に受けられる依頼を\\n超えているため受注できません", Screen());
		Assert.Equal((int)def.QuestStatus.None, Cell("宝玉の輝き").quest.clear_flag);
		Run("click DialogButton");

		// One return completes all three ordered quests.
		ServerPlayer.returns++;
		Run("call MenuManager.ChangeSubScene MyPage");
		Run("call MenuManager.ChangeSubScene Quest");
		// A review dialog is open when Quest reopens and is closed first. Collecting 東海を駆ける then
		// brings no review dialog.
		Run("call Dialog.ReviewDialog.Close");
		Run("call QuestScene.OnClick_QuestCellButton 東海を駆ける");
		Run("click DialogButton");
		Assert.Null(Object.FindObjectOfType<Dialog.ReviewDialog>());
		Run("call QuestScene.OnClick_QuestCellButton 京へ上る");
		Assert.Contains("召喚札×1\\nを受け取りました", Screen());
		Run("click DialogButton");
		Assert.Equal("1", Value("select free_count from trn_ticket_stack where mst_ticket_id = 1"));
		Assert.Equal("1", Value("select free_count from trn_ticket_stack where mst_ticket_id = 2"));
		// Collecting 京へ上る gives one more ticket, sets RegisterFlag to 1 and shows the review
		// dialog again. Ticket ids 1 and 2 each end at a free count of 1.
		Assert.Equal(1, PlayerPrefsHelper.RegisterFlag);
		Assert.Contains("reviewDialog/fukidashiText: questionString1", Screen());
	}
}
