/*
 * Drives the My Page flows of a fresh account with script commands such as click, call and wait,
 * then checks three places: the text Screen renders, the local SQLite tables read through Value
 * and Count, and the server-side record in ServerPlayer. Every test begins with NewAccount,
 * directly or through OpenFirstPartyWithEquipment, so no test relies on rows another test wrote.
 * Setup rows are written before Start so the scene reads them when it loads. One test changes a
 * party's status after My Page is already open and then calls Start again before checking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Issue 5: My Page, party members, status and equipment, character list, character book.
// A new account: parties 1..10, characters 11 結城 鈴, 12 了然, 13 鉄斎, 14 田中 権三 (all in party 1),
// weapon 15 木刀, guard 16 鉢金 (helmet), accessory 17 御守 (unequipped, on the device after a sync).
public class MyPageTests : GameTest
{
	/// <summary>
	/// Unity's FindObjectOfType skips inactive objects and gives null when nothing matches, so the
	/// activeSelf and activeInHierarchy checks below either see a live component or fail on null.
	/// </summary>
	private static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>
	/// Fails the test at once when ExecuteNonQuery reports false, so a broken setup statement shows
	/// up here and not as a confusing assert later.
	/// </summary>
	private static void Sql(string query)
	{
		Assert.True(SqliteManager.ExecuteNonQuery(query));
	}

	// 贈物の武具を受け取ってから My Page の第一部隊を開く
	private static void OpenFirstPartyWithEquipment()
	{
		// The starter kit is taken in before My Page loads, so the scene starts with the weapon
		// and helmet from the header list already owned; the click then opens party 1's detail
		// panel.
		NewAccount();
		ReceiveStarterKit();
		Start("MyPage");
		Run("click PartyButton1/button");
	}

	[Fact]
	public void MyPageShowsPartiesTimersCountsAndTheLeader()
	{
		NewAccount();
		// One cleared quest on the server becomes questCount 1; of the two presents only the one
		// with view_flg 0 is counted, which gives presentCount 1.
		ServerPlayer.quests["1"] = 1;
		ServerPlayer.presents = new List<JsonObject> { new JsonObject { ["view_flg"] = 0 }, new JsonObject { ["view_flg"] = 1 } };
		string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		// Party 2 is marked out (status 2) with a log whose ddate is one hour ahead and whose
		// endDate is two hours ahead; the timer reads 00:59:5x, so it counts down to ddate. Only
		// that prefix is matched because seconds pass before the render.
		Sql("update trn_party set status = 2 where id = 2");
		Sql("insert into local_dungeon_logs (trn_party_id, mst_dungeon_id, startDate, endDate, ddate) values (2, 1001, '" + now + "', '" + DateTime.Now.AddHours(2).ToString("yyyy-MM-dd HH:mm:ss") + "', '" + DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss") + "')");
		// A release started now gives the timed board checked below, which also shows a countdown
		// beginning 59:5.
		Sql("insert into trn_dungeon_release (id, mst_dungeon_id, start_datetime) values (99, 2003, '" + now + "')");
		// One dead character gives the temple badge its count of 1.
		Sql("update trn_character_stack set dead_flg = 1 where id = 14");

		Start("MyPage");
		string screen = Screen();
		Assert.Contains("MenuManager/questCount: 1", screen);
		Assert.Contains("MenuManager/templeCount: 1", screen);
		Assert.Contains("MyPage/presentCount: 1", screen);
		Assert.True(GameObject.Find("presentFukidashi").activeSelf);
		Assert.Contains("PartyButton2/TimeText: 00:59:5", screen);
		// Screen shows a line break inside a text as a backslash followed by n, which the C#
		// literal writes as \\n.
		Assert.Contains("myPageBoards0/text: 時限戦場\\n終了まで\\n59:5", screen);
		Assert.Contains("MyPage/navigator/charaName: 結城 鈴", screen);
		// Only buttons named PartyButton with a positive partyID are counted, one for each of the
		// parties 1..10.
		Assert.Equal(10, UnityEngine.Object.FindObjectsOfType<MyPage.MyPagePartyButton>().Count(b => b.name.StartsWith("PartyButton") && b.partyID > 0));
	}

	[Fact]
	public void PartyMemberIsPickedFromTheListAndThePartySorties()
	{
		NewAccount();
		Start("MyPage");
		// All four characters start in party 1, so party 2 is empty and slot 0 is filled, not
		// swapped.
		Run("click PartyButton2/button");
		Assert.True(Find<MyPage.MyPagePartyDetailPanel>().gameObject.activeInHierarchy);
		// The character list opens on top of My Page, which stays loaded; picking a cell closes
		// the list again.
		Run("call MyPageCharacterButton.OnClick_CharacterButton");
		Assert.Equal("MyPage,CharaList", Scene());
		Run("call CharaListScene.OnClickCharaListCell 13");

		Assert.Equal("MyPage", Scene());
		// Picking 13 puts it in slot 0 of party 2 and takes it out of party 1, so the character is
		// moved, not copied.
		Assert.Equal("13", Value("select character_stack_id from local_party_members where local_party_id = 2 and position = 0"));
		Assert.Equal(0, Count("select * from local_party_members where local_party_id = 1 and character_stack_id = 13"));
		Assert.Contains("partyDetailPanel/myPageCharacterButtons0/txt: 鉄斎", Screen());
		Assert.Contains("MyPage/navigator/charaName: 鉄斎", Screen());

		// Party 2 now has a member who can fight, so the sortie goes through to the battle map.
		Run("call MyPagePartyDetailPanel.OnClick_SortieButton");
		Assert.Equal("BattleFieldMap", Scene());
	}

	// 部隊ボタンの背景: Background2 は出陣できない部隊
	private static string PartyBackground(int party)
	{
		// GameObject.Find takes the path PartyButtonN/bg; if that button is missing, this throws
		// instead of returning a name.
		return GameObject.Find("PartyButton" + party + "/bg").GetComponent<UnityEngine.UI.Image>().sprite.name;
	}

	[Fact]
	public void PartyButtonsShowAgainWhichPartiesCanSortie()
	{
		NewAccount();
		// With 13 dead, party 1 cannot sortie and shows Background2 as soon as My Page loads.
		Sql("update trn_character_stack set dead_flg = 1 where id = 13");
		Start("MyPage");
		Assert.Equal("Background2", PartyBackground(1));
		Run("click PartyButton2/button");
		Run("call MyPageCharacterButton.OnClick_CharacterButton");
		// Moving 13 to party 2 and closing the panel makes both buttons recompute: party 1 loses
		// its dead member and goes back to Background0, while party 2 gains it and turns
		// Background2.
		Run("call CharaListScene.OnClickCharaListCell 13");
		Run("call MyPagePartyDetailPanel.Close");
		Assert.Equal("Background0", PartyBackground(1));
		Assert.Equal("Background2", PartyBackground(2));
	}

	[Fact]
	public void SortieIsRefusedWithTheReason()
	{
		NewAccount();
		Start("MyPage");
		Run("click PartyButton1/button");
		// Each case pairs a setup statement with the text the refusal dialog must show.
		string[][] cases =
		{
			new[] { "update trn_character_stack set dead_flg = 1 where id = 12", "軽傷または重傷の志士がいます" },
			new[] { "update trn_character_stack set dead_flg = 3 where id = 12", "重篤の志士がいます" },
			new[] { "update trn_character_stack set abnormal_condition = '0100000000000000' where id = 12", "状態異常の志士がいます" },
			new[] { "update trn_player set max_unique_character_number = 3", "志士の所持数が上限を超えています" },
			new[] { "insert into trn_weapon_stack (id, mst_weapon_id) values (901, 10001)", "アイテムの所持数が上限を超えています" },
		};
		// Storage is set to 0 only once, outside the loop. The earlier cases expect their own
		// reasons, so this limit is only reached once the last case inserts a weapon. That insert
		// is never undone, which is why it has to stay last.
		Sql("update trn_player set max_storage_value = 0");
		foreach (string[] c in cases)
		{
			// Injuries, conditions and the character cap are reset before each case so only that
			// case's change applies. A cap of 30 is above the four owned characters, while the
			// fourth case's 3 is below them.
			Sql("update trn_character_stack set dead_flg = 0, abnormal_condition = '0000000000000000'; update trn_player set max_unique_character_number = 30");
			Sql(c[0]);
			Run("call MyPagePartyDetailPanel.OnClick_SortieButton");
			Assert.Contains(c[1], Screen());
			Assert.Equal("MyPage", Scene());
			// Closes the refusal dialog before the next case clicks sortie again.
			Run("click DialogButton");
		}
	}

	[Fact]
	public void StatusChangesOneSlotUnequipsAndRemovesAll()
	{
		OpenFirstPartyWithEquipment();
		// With no cell chosen, the press opens Status for character 11 as an added scene over My
		// Page.
		Run("call CharacterCellButton.OnPointerDown null");
		Assert.Equal("MyPage,Status", Scene());
		Assert.Contains("Status/statusPanel/textCharacter: 結城 鈴", Screen());
		Assert.Contains("Status/statusPanel/textParameter2: 34", Screen());
		Assert.Contains("Status/skillTitleText0: 応急手当", Screen());
		// The growth tab is shown and then left for the equipment tab, which the slot calls below
		// act on.
		Run("call StatusScene.OnClick_GrowthTab");
		Assert.True(Find<StatusGrowTab>().gameObject.activeSelf);
		Run("call StatusScene.OnClick_EquipmentTab");

		// The lock button toggles isLock, so two presses go from 0 to 1 and back to 0.
		Run("call StatusScene.OnClick_LockButton");
		Assert.Equal("1", Value("select isLock from trn_character_stack where id = 11"));
		Run("call StatusScene.OnClick_LockButton");
		Assert.Equal("0", Value("select isLock from trn_character_stack where id = 11"));

		// The first row of each list is the 装備なし entry, so index 1 is the kit's only weapon; the
		// guard list is opened for slot 1 and also picks its index 1.
		Run("call StatusScene.OnClick_OpenListWeapon");
		Assert.Contains("changeButton(Clone)/NameText: 装備なし", Screen());
		Run("call StatusScene.OnClick_ChangeEquipment 1");
		Run("call StatusScene.OnClick_OpenGuard 1");
		Run("call StatusScene.OnClick_ChangeEquipment 1");
		// Only one weapon row exists, so this gives its id, which must match both the local unit
		// and the server copy.
		string weapon = Value("select id from trn_weapon_stack");
		Assert.Equal(weapon, Value("select equipment_weapon_1 from trn_player_unit where trn_character_stack_id = 11"));
		Assert.Equal("11", Value("select trn_character_stack_id from trn_guard_stack"));
		Assert.Equal(weapon, ServerPlayer.Find("trn_player_unit", 11, "trn_character_stack_id")["equipment_weapon_1"].ToString());
		Assert.Contains("Status/statusEquipButton0/equipText: 木刀", Screen());
		Assert.Contains("Status/statusEquipButton1/equipText: 鉢金", Screen());
		// The status text shows the equipped weapon's power range, 3～6.
		Assert.Contains("威力　　　<color=#F7E60D>3～6", Screen());

		// 一つ外す: 装備なしを選ぶ
		Run("call StatusScene.OnClick_OpenListWeapon");
		// Index 0, the empty entry, clears the weapon slot and releases the weapon row by setting
		// its trn_character_stack_id back to 0.
		Run("call StatusScene.OnClick_ChangeEquipment 0");
		Assert.Equal("0", Value("select equipment_weapon_1 from trn_player_unit where trn_character_stack_id = 11"));
		Assert.Equal("0", Value("select trn_character_stack_id from trn_weapon_stack"));
		Assert.Contains("Status/statusEquipButton0/equipText: 装備なし", Screen());

		// Removing all also clears the remaining helmet and reports this in a dialog, which is
		// closed before the checks.
		Run("call StatusScene.OnClick_RemoveEquipmentAll");
		Assert.Contains("全ての装備を外しました", Screen());
		Run("click DialogButton");
		Assert.Equal("0", Value("select equipment_helmet from trn_player_unit where trn_character_stack_id = 11"));
		Assert.Equal("0", Value("select trn_character_stack_id from trn_guard_stack"));
		Assert.Contains("Status/statusEquipButton1/equipText: 装備なし", Screen());

		Run("call StatusScene.OnClick_ReturnButton");
		Assert.Equal("MyPage", Scene());
	}

	[Fact]
	public void EquipmentListIsSortedByTheKeptSettingAndNoneComesFirst()
	{
		OpenFirstPartyWithEquipment();
		// Two more weapons join the kit's weapon, so the list has three weapons plus the empty
		// row.
		Sql("insert into trn_weapon_stack (id, mst_weapon_id) values (901, 10007), (902, 10003)");
		// Status is opened straight from the scene, without a character being picked first.
		Run("call MyPageScene.DisplayStatusScene");
		Run("call StatusScene.OnClick_OpenListWeapon");
		Run("call SortOpenButton.OnClick_SortOpenButton");
		// The 攻撃力 sort key is stored in PlayerPrefsHelper.SortEquipmentWeapon, which keeps it for
		// later visits.
		Run("call SortDialog.OnClickSortButton 攻撃力");
		Assert.Equal("攻撃力", PlayerPrefsHelper.SortEquipmentWeapon);

		// Only instantiated rows, whose names end in (Clone), are read, so the template row is
		// skipped; the empty entry stays first under this sort.
		string[] names = UnityEngine.Object.FindObjectsOfType<Status.ChangeButton>().Where(b => b.name.EndsWith("(Clone)")).Select(b => b.itemName).ToArray();
		Assert.Equal(new[] { "装備なし", "和泉守兼定", "脇差", "木刀" }, names);
		Assert.Contains("Status/sortOpenButton/label: 攻撃力", Screen());

		// 誰も選んでいなければ第一部隊の隊長: 能力値も一括解除もその志士
		Assert.Contains("Status/statusPanel/textCharacter: 結城 鈴", Screen());
		// Index 3 of the sorted list is 木刀, the kit weapon, so the same 3～6 range appears as in
		// the previous test.
		Run("call StatusScene.OnClick_ChangeEquipment 3");
		Assert.Contains("威力　　　<color=#F7E60D>3～6", Screen());
		Run("call StatusScene.OnClick_RemoveEquipmentAll");
		Assert.Contains("全ての装備を外しました", Screen());
		Assert.Equal("0", Value("select equipment_weapon_1 from trn_player_unit where trn_character_stack_id = 11"));
	}

	[Fact]
	public void PartyOutShowsStatusAndKeepsItsEquipment()
	{
		OpenFirstPartyWithEquipment();
		// Party 1 is set out (status 2) and My Page is loaded again so its button reads the new
		// status.
		Sql("update trn_party set status = 2 where id = 1");
		Start("MyPage");
		Run("click PartyButton1/button");
		// For a party that is out, the character button opens Status directly instead of the list.
		Run("call MyPageCharacterButton.OnClick_CharacterButton");
		Assert.Equal("MyPage,Status", Scene());

		// Any open list is closed first, so the check that follows shows that opening the weapon
		// list is refused, not that a list was left open.
		Run("call StatusScene.OnClick_CloseList");
		Run("call StatusScene.OnClick_OpenListWeapon");
		Assert.False(Find<StatusScene>().transform.Find("changeList").gameObject.activeSelf);
		Run("call StatusScene.OnClick_RemoveEquipmentAll");
		// No confirmation appears, because the equipment of a party that is out stays where it is.
		Assert.DoesNotContain("全ての装備を外しました", Screen());
	}

	[Fact]
	public void CharaListSortsOpensStatusAndShowsItsLock()
	{
		NewAccount();
		Start("MyPage");
		Run("click PartyButton1/button");
		Run("call MyPageCharacterButton.OnClick_CharacterButton");
		// The レア sort key is stored in PlayerPrefsHelper.SortCharaParty.
		Run("call SortOpenButton.OnClick_SortOpenButton");
		Run("call SortDialog.OnClickSortButton レア");
		Assert.Equal("レア", PlayerPrefsHelper.SortCharaParty);
		CharaListScene list = Find<CharaListScene>();
		// Reads cell IDs in display order: the cells under m_Content, ordered by sibling index.
		// The list holds 12, 13 and 14, not 11, who is the member of the slot the list was opened
		// from.
		Func<long[]> order = () => list.GetComponentsInChildren<CharacterCellButton>().Where(c => c.transform.parent.name == "m_Content").OrderBy(c => c.transform.GetSiblingIndex()).Select(c => c.GetID).ToArray();
		Assert.Equal(new long[] { 12, 13, 14 }, order());

		// 一覧のセルを長押しして鍵を掛け, 戻ると一覧に出る
		CharacterCellButton cell = list.GetComponentsInChildren<CharacterCellButton>().First(c => c.GetID == 13);
		// A press on its own does not open Status; after wait 1 lets time pass it does, and Status
		// stacks on top of both scenes.
		cell.OnPointerDown(null);
		Run("wait 1");
		Assert.Equal("MyPage,CharaList,Status", Scene());
		Run("call StatusScene.OnClick_LockButton");
		Run("call StatusScene.OnClick_ReturnButton");
		// After locking and returning, the same cell's iconLock child is active.
		Assert.True(list.GetComponentsInChildren<CharacterCellButton>().First(c => c.GetID == 13).transform.Find("iconLock").gameObject.activeSelf);

		// 装備ボタン: 選んだ枠の志士の Status
		Run("call CharaListScene.OnClick_SoubiButton");
		Assert.Contains("Status/statusPanel/textCharacter: 結城 鈴", Screen());
		Run("call StatusScene.OnClick_ReturnButton");

		// 戻る: 何も変えない. 並びは次も同じ
		Run("call CharaListScene.OnClick_ReturnButton");
		Assert.Equal("11", Value("select character_stack_id from local_party_members where local_party_id = 1 and position = 0"));
		Run("call MyPageCharacterButton.OnClick_CharacterButton");
		// Reopening the list shows the saved レア label.
		Assert.Contains("CharaList/sortOpenButton/label: レア", Screen());
	}

	[Fact]
	public void CharacterBookShowsOwnedAndMissingAndTheDetail()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene CharacterBook");
		// Cells without a cBook are skipped; the eight entries left come in id order.
		CharacterBook[] books = UnityEngine.Object.FindObjectsOfType<PictureBook.CharacterBookCellButton>().Where(c => c.cBook != null).Select(c => c.cBook).ToArray();
		Assert.Equal(new[] { 10001, 10101, 10201, 10301, 10401, 10501, 10601, 10701 }, books.Select(b => b.id));
		// Four of the eight entries have a nonzero display, the same count as the characters a new
		// account holds.
		Assert.Equal(new[] { 10001, 10201, 10301, 10701 }, books.Where(b => b.display != 0).Select(b => b.id));

		// The detail panel is closed first so it starts hidden. Counting the cell order above from
		// zero, cell 1 is 10101 with display 0, so the panel stays hidden, while cell 2 is 10201,
		// which opens it.
		Run("call CharacterBookDetailPanel.Close");
		GameObject detail = Find<CharacterBookScene>().transform.Find("detailPanel").gameObject;
		Run("call CharacterBookScene.OnClick_CellButton 1");
		Assert.False(detail.activeSelf);
		Run("call CharacterBookScene.OnClick_CellButton 2");
		Assert.True(detail.activeSelf);
		Assert.Contains("CharacterBook/detailPanel/nameText: 了然", Screen());
		Assert.Contains("読み名：りょうねん", Screen());

		Run("call CharacterBookScene.OnClick_ReturnButton MyPage");
		Assert.Equal("MyPage", Scene());
	}
}
