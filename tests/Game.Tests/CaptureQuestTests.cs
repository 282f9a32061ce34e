using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Issue 7: capture and quests.
public class CaptureQuestTests : GameTest
{
	// サーバーの持つこのプレイヤーの状態 (帰還や捕縛は別の画面の仕事なので, ここで直に足す)
	private static GameServer.Player ServerPlayer()
	{
		object server = typeof(GameTest).GetField("server", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Dictionary<string, GameServer.Player> players = (Dictionary<string, GameServer.Player>)typeof(GameServer.Server).GetField("players", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
		return players[Device.LoginId];
	}

	// 一覧のセル (プレハブの置き物は quest を持たない)
	private static List<QuestCellButton> Cells()
	{
		return Object.FindObjectsOfType<QuestCellButton>().Where(cell => cell.quest != null).ToList();
	}

	private static QuestCellButton Cell(string title)
	{
		return Cells().FirstOrDefault(cell => cell.quest.title == title);
	}

	[Fact]
	public void QuestsStartCancelClearAndReward()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene Quest");
		Assert.Equal(12, Cells().Count);
		Assert.Equal((int)def.QuestStatus.None, Cell("初陣").quest.clear_flag);

		Run("call QuestScene.OnClick_QuestCellButton 初陣");
		Assert.Contains("報酬</color>\\n銭貨×500", Screen());
		Run("call QuestScene.OnClick_ExeQuestButton");
		Assert.Equal((int)def.QuestStatus.Progress, Cell("初陣").quest.clear_flag);
		Assert.Contains("受注数 1/3", Screen());
		Assert.Null(GameObject.Find("detailPanel"));

		Run("call QuestScene.OnClick_QuestCellButton 縁を結ぶ");
		Run("call QuestScene.OnClick_ExeQuestButton");
		Run("call QuestScene.OnClick_QuestCellButton 縁を結ぶ");
		Run("call QuestScene.OnClick_ExeQuestButton");
		Assert.Equal((int)def.QuestStatus.None, Cell("縁を結ぶ").quest.clear_flag);
		Assert.Contains("受注数 1/3", Screen());

		// どこかの部隊が帰還すると, 受注中の依頼は達成
		ServerPlayer().returns++;
		Run("call MenuManager.ChangeSubScene MyPage");
		Run("call MenuManager.ChangeSubScene Quest");
		Assert.Equal((int)def.QuestStatus.Complete, Cell("初陣").quest.clear_flag);
		Assert.Contains("MenuManager/questCount: 1", Screen());
		Run("call QuestScene.OnClick_QuestCellButton 初陣");
		Assert.Contains("銭貨×500\\nを受け取りました", Screen());
		Assert.Contains("GameCoinText:     10,500", Screen());
		Assert.Equal("10500", Value("select game_coin from trn_player"));
		Run("click DialogButton");
		Assert.Null(Cell("初陣"));
		Assert.Equal(11, Cells().Count);
		Assert.Equal(0, PlayerPrefsHelper.RegisterFlag);
	}

	[Fact]
	public void QuestTenOffersAReviewAndOrdersAreCapped()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene Quest");
		foreach (string title in new[] { "東海を駆ける", "京へ上る", "刃を研ぐ", "宝玉の輝き" })
		{
			Run("call QuestScene.OnClick_QuestCellButton " + title);
			Run("call QuestScene.OnClick_ExeQuestButton");
		}
		Assert.Contains("一度に受けられる依頼を\\n超えているため受注できません", Screen());
		Assert.Equal((int)def.QuestStatus.None, Cell("宝玉の輝き").quest.clear_flag);
		Run("click DialogButton");

		ServerPlayer().returns++;
		Run("call MenuManager.ChangeSubScene MyPage");
		Run("call MenuManager.ChangeSubScene Quest");
		Run("call Dialog.ReviewDialog.Close");
		Run("call QuestScene.OnClick_QuestCellButton 東海を駆ける");
		Run("click DialogButton");
		Assert.Null(Object.FindObjectOfType<Dialog.ReviewDialog>());
		Run("call QuestScene.OnClick_QuestCellButton 京へ上る");
		Assert.Contains("召喚札×1\\nを受け取りました", Screen());
		Run("click DialogButton");
		Assert.Equal("1", Value("select free_count from trn_ticket_stack where mst_ticket_id = 1"));
		Assert.Equal("1", Value("select free_count from trn_ticket_stack where mst_ticket_id = 2"));
		Assert.Equal(1, PlayerPrefsHelper.RegisterFlag);
		Assert.Contains("reviewDialog/fukidashiText: questionString1", Screen());
	}
}
