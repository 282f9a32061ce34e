/*
 * Drives the strengthening and temple screens end to end through the game's UI calls and checks
 * the result on the screen dump, in the device SQLite tables and in the server's player rows. Each
 * test starts from a fresh account holding the starter kit, then uses the helpers to put the
 * device and server rows into the state it needs. Fixed replaces the server's Dice so each success
 * roll has a known outcome. Some tests set up their own state by playing dungeon sorties through
 * DungeonTests first. Coin checks assume the starter balance of 11000 implied by the blacksmith
 * numbers.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Issue 9: strengthening (enchant, blacksmith) and the temple (skill change, devotion, farewell, treatment, revive).
public class TempleTests : GameTest
{
	// 成否の抽選を決める: 0 は確率が 0 でなければ成功, 0.999 は確率が 100 でなければ失敗
	private class Fixed : System.Random
	{
		private readonly double value;
		/// <summary>
		/// The value is kept for the whole lifetime of the instance, so one assignment to Dice
		/// decides every roll until the next assignment.
		/// </summary>
		public Fixed(double value) { this.value = value; }
		public override double NextDouble() { return value; }
	}

	// 新しいアカウントを作り, サーバーの持ち物 (装備, 珠, 砥石, 秘伝書) を同期してログインする
	private static void KitAccount()
	{
		NewAccount();
		ReceiveStarterKit();
	}


	private static long Id(string name)
	{
		// Reads the id from the device table by exact character name, so the name must match the
		// stored text, space included.
		return long.Parse(Value("select id from trn_character_stack where name = '" + name + "'"));
	}

	// 準備: サーバーと端末の行を同じに変える (ダンジョンでの負傷, 装備など)
	private static void Set(string table, long id, string column, JsonNode value)
	{
		// The server row is changed first and the device row second, so both sides agree before
		// the next UI call reaches the server.
		ServerPlayer.Find(table, id)[column] = value;
		// The JsonNode is written into the SQL as quoted text, so a number such as 8 is stored as
		// '8' and SQLite's type affinity decides how it ends up.
		SqliteManager.ExecuteNonQuery(string.Format("update {0} set {1} = '{2}' where id = {3}", table, column, value, id));
	}

	private static void Coins(int coin)
	{
		ServerPlayer.trn_player["game_coin"] = coin;
		// This has no where clause, so every local player row gets the amount; the tests rely on
		// one player row per account.
		SqliteManager.ExecuteNonQuery("update trn_player set game_coin = " + coin);
	}

	// 編成は端末だけが持つ
	private static void LeaveParty(params string[] names)
	{
		foreach (string name in names)
		{
			// Members are not deleted; their slot is set to 0, which the other queries in these
			// tests count as an empty position.
			SqliteManager.ExecuteNonQuery("update local_party_members set character_stack_id = 0 where character_stack_id = " + Id(name));
		}
	}

	[Fact]
	public void EnchantAddsTheJewelsEnchantAndFailsWithoutAFreeSlot()
	{
		KitAccount();
		Run("call MenuManager.ChangeSubScene Enchant");
		Run("call EnchantJewelSelectPanel.Close");
		Run("call StrengtheningSelectPanel.ChangeTabKind 0");
		Assert.Contains("改良する武具を選んでください", Screen());
		Run("call StrengtheningCellButton.Onclick_Button");
		Run("call EnchantJewelCellButton.OnClick_Button");
		Assert.Contains("紅玉 ×1個を使用します", Screen());
		Run("call EnchantCheckDialog.OnClick_YesButton");
		Run("call EnchantDirectStage.AnimationEnd");
		Assert.Contains("enchantName: 撃剣強化", Screen());
		Assert.Equal("1", Value("select mst_enchant_id_1 from trn_weapon_stack"));
		// The starter kit holds three of jewel 1, so one enchant leaves 2.
		Assert.Equal("2", Value("select count from trn_jewel_stack where mst_jewel_id = 1"));

		// 六つの枠が埋まっていると失敗し, 珠だけ減る
		long weapon = long.Parse(Value("select id from trn_weapon_stack"));
		// Slots 2 to 6 are filled; slot 1 already holds the enchant from the first attempt, so all
		// six slots are in use.
		for (int i = 2; i <= 6; i++)
		{
			Set("trn_weapon_stack", weapon, "mst_enchant_id_" + i, 8);
		}
		// Closes the result of the first enchant so the selection flow can start again from the
		// weapon list.
		Run("call EnchantConfirmDialog.OnClick_Button");
		Run("call StrengtheningCellButton.Onclick_Button");
		Run("call EnchantJewelCellButton.OnClick_Button");
		Run("call EnchantCheckDialog.OnClick_YesButton");
		Assert.Contains("改良に失敗しました", Screen());
		// The failed attempt still uses a jewel (2 becomes 1), while slot 1 keeps its enchant.
		Assert.Equal("1", Value("select count from trn_jewel_stack where mst_jewel_id = 1"));
		Assert.Equal("1", Value("select mst_enchant_id_1 from trn_weapon_stack"));
	}

	[Fact]
	public void BlacksmithTrainsWithAStoneAndRefusesPastTheMaxOrWithoutCoins()
	{
		KitAccount();
		Run("call MenuManager.ChangeSubScene Blacksmith");
		Run("call BlacksmithSelectPanel.Close");
		// Runs one full training pass and returns the confirm screen taken before Yes, because the
		// cost text is gone once the dialog is answered.
		Func<string> train = () =>
		{
			Run("call StrengtheningSelectPanel.ChangeTabKind 0");
			Run("call StrengtheningCellButton.Onclick_Button");
			Run("call BlacksmithSelectPanel.OnClick_SelectButton 0");
			Run("call BlacksmithStoneCellButton.OnClick_Button");
			string check = Screen();
			Run("call BlacksmithCheckDialog.OnClick_YesButton");
			return check;
		};
		Assert.Contains("鍛錬する武具を選んでください", Screen());

		GameServer.Server.Dice = new Fixed(0);
		Assert.Contains("鍛錬費用: 銭 100", train());
		Run("call BlacksmithDirectStage.AnimationEnd");
		Assert.Contains("木刀 +1", Screen());
		Assert.Equal("1", Value("select training_value from trn_weapon_stack"));
		Assert.Equal("2", Value("select count from trn_training_stone_stack where mst_training_stone_id = 1"));
		// 11000 minus the 100 fee for going from +0 to +1 leaves 10900.
		Assert.Equal("10900", Value("select game_coin from trn_player"));
		Run("call BlacksmithSuccessDialog.OnClick_UnderstandButton");

		GameServer.Server.Dice = new Fixed(0.999);
		// The fee for the next level is 400. The roll of 0.999 fails, so the training value stays
		// at 1 but one more stone is used up (2 becomes 1).
		Assert.Contains("鍛錬費用: 銭 400", train());
		Assert.Contains("鍛錬に失敗しました", Screen());
		Assert.Equal("1", Value("select training_value from trn_weapon_stack"));
		Assert.Equal("1", Value("select count from trn_training_stone_stack where mst_training_stone_id = 1"));
		Run("click DialogButton");

		// 300 coins is below the 400 fee, so the attempt is refused.
		Coins(300);
		train();
		Assert.Contains("銭貨が不足しています", Screen());
		Run("click DialogButton");
		// A training value of 3 is treated as the maximum, so this attempt is refused before a
		// stone is used; the count stays at 1.
		Set("trn_weapon_stack", long.Parse(Value("select id from trn_weapon_stack")), "training_value", 3);
		train();
		Assert.Contains("これ以上鍛錬できません", Screen());
		Assert.Equal("1", Value("select count from trn_training_stone_stack where mst_training_stone_id = 1"));
	}

	[Fact]
	public void DevotionUsesASeedAndRaisesItsValueOnSuccess()
	{
		KitAccount();
		long ryonen = Id("了然");
		Run("call MenuManager.ChangeSubScene Temple");
		Run("call TempleScene.ChangeSubScene Devotion");
		// The held count is the number of characters; the starter account has four.
		Assert.Contains("所持数　4/30", Screen());

		GameServer.Server.Dice = new Fixed(0);
		Run("call DevotionScene.OnClick_DevotionInfoButton " + ryonen);
		// The starter kit holds three of seed 1.
		Assert.Contains("countText: 残り3個", Screen());
		Run("call SelectDevotionSeedPanel.OnClick_SeedButton SeedButton");
		Assert.Contains("撃剣の秘伝書を使用します", Screen());
		Assert.Contains("成功確率60％", Screen());
		Devotion.SelectDevotionSeedPanel panel = UnityEngine.Object.FindObjectOfType<Devotion.SelectDevotionSeedPanel>();
		// ResultText is a private field, so it is read through reflection. The lambda reads the
		// text again on each call, so it reflects the latest attempt.
		Func<string> result = () => ((UnityEngine.UI.Text)typeof(Devotion.SelectDevotionSeedPanel).GetField("ResultText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel)).text;
		Run("click YesButton");
		Assert.Equal("撃剣が1上がりました！\n", result());
		Run("call DevotionDirectStage.AnimationEnd");
		// The roll of 0 succeeds, so str rises from 8 to 9 and the seed count drops from 3 to 2.
		Assert.Contains("textParameter3: 9", Screen());
		Assert.Equal("9", Value("select str from trn_character_stack where id = " + ryonen));
		Assert.Equal("2", Value("select count from trn_seed_stack where mst_seed_id = 1"));

		// The roll of 0.999 fails, but a seed is still used (2 becomes 1) and str stays at 9.
		GameServer.Server.Dice = new Fixed(0.999);
		Run("call DevotionScene.OnClick_DevotionInfoButton " + ryonen);
		Run("call SelectDevotionSeedPanel.OnClick_SeedButton SeedButton");
		Run("click YesButton");
		Assert.Equal("パラメータは上がりませんでした…", result());
		Assert.Equal("9", Value("select str from trn_character_stack where id = " + ryonen));
		Assert.Equal("1", Value("select count from trn_seed_stack where mst_seed_id = 1"));

		// 持っていない秘伝書は使えない
		SqliteManager.ExecuteNonQuery("update trn_seed_stack set count = 0 where mst_seed_id = 1");
		Run("call DevotionScene.OnClick_DevotionInfoButton " + ryonen);
		Run("call SelectDevotionSeedPanel.OnClick_SeedButton SeedButton");
		Run("click YesButton");
		Assert.Contains("撃剣の秘伝書が足りません", Screen());
		Assert.Equal(1, (int)ServerPlayer.Rows("trn_seed_stack").First(row => row["mst_seed_id"].ToString() == "1")["count"]);
	}

	[Fact]
	public void FarewellSendsCharactersAwayForCoinsAndFreesTheirEquipment()
	{
		KitAccount();
		long tessai = Id("鉄斎"), gonzo = Id("田中 権三"), weapon = long.Parse(Value("select id from trn_weapon_stack"));
		// The weapon is equipped on the tessai character so the test can check that sending him
		// away unequips it.
		Set("trn_weapon_stack", weapon, "trn_character_stack_id", tessai);
		Run("call MenuManager.ChangeSubScene Temple");
		Run("call TempleScene.ChangeSubScene Farewell");
		Run("call CheckFarewellPanel.Close");
		// 第一部隊の隊長は選べない
		Assert.False(UnityEngine.Object.FindObjectsOfType<CharacterCellButton>().First(cell => cell.GetCharacter != null && cell.GetCharacter.id == Id("結城 鈴")).GetComponentInChildren<UnityEngine.UI.Button>().interactable);

		Run("call FarewellScene.OnClickCharaListCell " + tessai);
		Run("call FarewellScene.OnClickCharaListCell " + gonzo);
		// Two characters at 100 each come to 200.
		Assert.Contains("moneyText: 200", Screen());
		Run("call FarewellScene.OnClick_Farewell");
		Assert.Contains("合計 銭貨 : 200 枚", Screen());
		Run("click YesButton");
		Assert.Contains("nameText: 銭貨 : 200枚", Screen());
		// 11000 plus 200.
		Assert.Contains("GameCoinText:     11,200", Screen());
		Assert.Equal(2, Count("select * from trn_character_stack"));
		Assert.Equal(2, Count("select * from trn_player_unit"));
		Assert.Equal(2, Count("select * from local_party_members where character_stack_id > 0"));
		// The weapon owned by the departed character now has no owner (0) and stays in the
		// inventory.
		Assert.Equal("0", Value("select trn_character_stack_id from trn_weapon_stack"));
		Assert.Equal(2, ServerPlayer.Rows("trn_character_stack").Count);
		Run("call CheckFarewellPanel.OnClick_ReturnButton");
		Assert.Contains("所持数　2/30", Screen());
	}

	// 負傷と状態異常 (鉄斎), 重篤 (田中 権三)
	private static void Injure()
	{
		// In these tests dead_flg 2 counts toward treatment and 3 toward revival.
		Set("trn_character_stack", Id("鉄斎"), "dead_flg", 2);
		Set("trn_character_stack", Id("鉄斎"), "abnormal_condition", "0100000000000000");
		Set("trn_character_stack", Id("田中 権三"), "dead_flg", 3);
	}

	[Fact]
	public void TempleCountsWhoNeedsTreatmentOrRevival()
	{
		KitAccount();
		Injure();
		SqliteManager.ExecuteNonQuery("delete from trn_character_book");
		Run("call MenuManager.ChangeSubScene Temple");
		// templeCount is the sum of the treatment and revive counts: 1 + 1 = 2.
		Assert.Contains("treatmentCount: 1", Screen());
		Assert.Contains("reviveCount: 1", Screen());
		Assert.Contains("templeCount: 2", Screen());
		Assert.Contains("navigator/charaName: 了然", Screen());
		Run("call TempleScene.ChangeSubScene Revive");
		Assert.Equal("Revive", Scene());
	}

	[Fact]
	public void TreatmentHealsForItsPriceFreeForBeginners()
	{
		KitAccount();
		Injure();
		long tessai = Id("鉄斎");
		// With this entry present and the beginner flag off, treating tessai costs 70.
		ServerPlayer.kouken["1001"] = 300;
		GameManager.instance.isBeginner = false;
		Run("call MenuManager.ChangeSubScene Temple");
		Run("call TempleScene.ChangeSubScene Treatment");
		Run("call TreatmentScene.OnClickCharaListCell " + tessai);
		Assert.Contains("moneyText: 70", Screen());
		// 60 coins is below the 70 price, so the player gets the shortage dialog and nothing
		// changes.
		Coins(60);
		Run("call TreatmentScene.OnClick_TreatmentButton");
		Run("click YesButton");
		Assert.Contains("銭貨が不足しています", Screen());
		Run("click DialogButton");

		Coins(1000);
		Run("call TreatmentScene.OnClick_TreatmentButton");
		Assert.Contains("使用 銭貨 : 70 枚", Screen());
		Run("click YesButton");
		Run("call TreatmentDirectStage.AnimationEnd");
		Assert.Contains("成功</color> UC　　Lv.1　　鉄斎", Screen());
		Run("click DialogButton");
		Assert.Equal("0|0000000000000000", Value("select dead_flg || '|' || abnormal_condition from trn_character_stack where id = " + tessai));
		// 1000 minus 70.
		Assert.Equal("930", Value("select game_coin from trn_player"));
		// The revival case still remains, so the total drops from 2 to 1.
		Assert.Contains("templeCount: 1", Screen());
		// No character is selected after the refresh, so the price shows 0.
		Assert.Contains("moneyText: 0", Screen());

		// 初心者は無料
		ServerPlayer.kouken.Clear();
		GameManager.instance.isBeginner = true;
		// dead_flg 1 is also treatable; Refresh re-reads the list so the new state shows.
		Set("trn_character_stack", tessai, "dead_flg", 1);
		Run("call TreatmentScene.Refresh");
		Assert.Contains("moneyText: 治療無料！", Screen());
		Run("call TreatmentScene.OnClickCharaListCell " + tessai);
		Run("call TreatmentScene.OnClick_TreatmentButton");
		Run("click YesButton");
		Assert.Equal("0", Value("select dead_flg from trn_character_stack where id = " + tessai));
		// The coins stay at 930, so the beginner treatment was free.
		Assert.Equal("930", Value("select game_coin from trn_player"));
	}

	[Fact]
	public void ReviveUsesDonorsAndSucceedsAtTheMastersChance()
	{
		KitAccount();
		long gonzo = Id("田中 権三"), ryonen = Id("了然"), tessai = Id("鉄斎"), weapon = long.Parse(Value("select id from trn_weapon_stack"));
		// Equipping tessai, who is used as a donor later, checks that donating frees his weapon.
		Set("trn_weapon_stack", weapon, "trn_character_stack_id", tessai);
		// 田中 権三 を除く三人で伏見街道 (難易度3) を制すると三条河原 (難易度5) が開く. そこへ一人きりで出た Lv1 は死亡して戻る
		LeaveParty("田中 権三");
		Run("call MenuManager.ChangeSubScene MyPage");
		DungeonTests.Sortie(1, 1011);
		DungeonTests.Due();
		DungeonTests.Return();
		Run("call MenuManager.ChangeSubScene MyPage");
		// In party 0 only position 0 gets gonzo and every other slot is emptied, so he sorties
		// alone.
		SqliteManager.ExecuteNonQuery("update local_party_members set character_stack_id = case position when 0 then " + gonzo + " else 0 end where party_index = 0");
		DungeonTests.Sortie(1, 1012);
		DungeonTests.Due(true);
		DungeonTests.Return();
		// dead_flg 3 means the character needs revival.
		Assert.Equal("3", Value("select dead_flg from trn_character_stack where id = " + gonzo));

		Run("call MenuManager.ChangeSubScene Temple");
		Run("call TempleScene.ChangeSubScene Revive");
		Run("call ReviveDonorPanel.Close");
		Run("call ReviveBasePanel.Open");
		Run("call ReviveBasePanel.OnClick_ReviveCellButton " + gonzo);
		// Every other character (three of the four) is offered as a donor.
		Assert.Equal(3, UnityEngine.Object.FindObjectOfType<Revive.ReviveDonorPanel>().GetComponentsInChildren<CharacterCellButton>().Length);
		Run("call ReviveDonorPanel.OnClickCharaListCell " + ryonen);
		Run("call ReviveDonorPanel.OnClickCharaListCell " + tessai);
		Run("call ReviveDonorPanel.OnClick_EnterButton");
		// ドナー二人 (Lv3): レベル 5+5, レア度 R 10 と UC 5, 人数 5
		Assert.Contains("使用 銭貨 : 300 枚</color>\\n成功確率 : 30 ％", Screen());

		// 0.29 is below the 30% chance, so the revival succeeds.
		GameServer.Server.Dice = new Fixed(0.29);
		Run("click YesButton");
		Run("call ReviveDirectStage.AnimationEnd");
		Assert.Contains("施術は成功しました", Screen());
		Run("click DialogButton");
		Assert.Equal("0", Value("select dead_flg from trn_character_stack where id = " + gonzo));
		// Both donors are consumed: 4 characters minus 2 leaves 2.
		Assert.Equal(2, Count("select * from trn_character_stack"));
		Assert.Equal("0", Value("select trn_character_stack_id from trn_weapon_stack"));
		// The balance after the 300 fee; the dungeon rewards raised it from the starting amount
		// before the revival.
		Assert.Equal("11600", Value("select game_coin from trn_player"));
		// No one needs treatment or revival any more.
		Assert.Contains("templeCount: 0", Screen());
	}

	[Fact]
	public void ReviveListKeepsItsOrderWhenTheDonorPanelCloses()
	{
		KitAccount();
		long ryonen = Id("了然"), gonzo = Id("田中 権三");
		Set("trn_character_stack", ryonen, "dead_flg", 3);
		Set("trn_character_stack", gonzo, "dead_flg", 3);
		// Only ryonen leaves the party, so the two dead characters differ only in party membership
		// and the sort order decides which comes first.
		LeaveParty("了然");
		Run("call MenuManager.ChangeSubScene Temple");
		Run("call TempleScene.ChangeSubScene Revive");
		Run("call ReviveDonorPanel.Close");
		Run("call ReviveBasePanel.Open");
		// 並びは「部隊」: 部隊にいる志士が先
		Revive.ReviveBasePanel panel = UnityEngine.Object.FindObjectOfType<Revive.ReviveBasePanel>();
		Assert.Equal(new[] { gonzo, ryonen }, panel.GetComponentsInChildren<CharacterCellButton>().Select(c => c.GetID).ToArray());
		Run("call ReviveBasePanel.OnClick_ReviveCellButton " + gonzo);
		Run("call ReviveBasePanel.closeDonorPanel");
		// Passing true includes inactive children, so the check covers cells that were hidden
		// while the donor panel was open.
		Assert.Equal(new[] { gonzo, ryonen }, panel.GetComponentsInChildren<CharacterCellButton>(true).Select(c => c.GetID).ToArray());
	}

	[Fact]
	public void SkillChangeLearnsCompositesAndForgetsWithMaterialCharacters()
	{
		KitAccount();
		long ryonen = Id("了然");
		// Characters that are in a party are not offered as material, so these three are removed
		// from it.
		LeaveParty("結城 鈴", "鉄斎", "田中 権三");
		Run("call MenuManager.ChangeSubScene Temple");
		Run("call TempleScene.ChangeSubScene SkillChange");
		Run("call SkillChangeConfirmPanel.Close");
		Run("call SkillChangeMaterialCharacterSelectPanel.Close");
		Run("call SkillChangeSkillSelectPanel.Close");
		GameServer.Server.Dice = new Fixed(0);
		// Selects ryonen, presses the given skill-cell button, picks the material character and a
		// skill, and returns the confirm screen.
		Func<string, long, string> change = (button, material) =>
		{
			Run("call SkillChangeCharacterSelectPanel.OnClick_CharacterSelectButton " + ryonen);
			Run("call " + button);
			Run("call SkillChangeMaterialCharacterSelectPanel.OnClick_MaterialCharacterSelectButton " + material);
			Run("call SkillChangeSkillCellButton.OnClick_Button");
			return Screen();
		};
		Func<string> skills = () => Value("select skill_1 || ',' || skill_2 || ',' || skill_3 from trn_player_unit where trn_character_stack_id = " + ryonen);

		// 入魂: 空いた枠に資材の技能 (早合, 位 1: 80% × UC 0.8)
		string confirm = change("SkillChangeSkillCellButton[1].OnClick_ButtonAdd", Id("田中 権三"));
		Assert.Contains("textProbability: 64%", confirm);
		Assert.Contains("textCost: 500", confirm);
		Coins(400);
		Run("call SkillChangeConfirmPanel.OnClick_EnterButton");
		Assert.Contains("銭貨が不足しています", Screen());
		Run("click DialogButton");
		Coins(10000);
		Run("call SkillChangeConfirmPanel.OnClick_EnterButton");
		Run("call SkillChangeDirectFrame.AnimationEnd");
		Assert.Contains("入魂は成功しました", Screen());
		Run("click DialogButton");
		// Skill 121 now fills the empty second slot. The material character is consumed, so 4
		// becomes 3.
		Assert.Equal("121,111,0", skills());
		Assert.Equal(3, Count("select * from trn_character_stack"));

		// 昇魂: 応急手当 + 鼓舞 → 蘭方医術 (位 1+1→2: 70% × R 0.9)
		confirm = change("SkillChangeSkillCellButton[0].OnClick_ButtonAdd", Id("結城 鈴"));
		Assert.Contains("textProbability: 63%", confirm);
		Assert.Contains("textSkillName: 蘭方医術", confirm);
		Run("call SkillChangeConfirmPanel.OnClick_EnterButton");
		Run("call SkillChangeDirectFrame.AnimationEnd");
		Assert.Contains("昇魂は成功しました", Screen());
		Run("click DialogButton");
		// The two skills merge into 122 in the first slot; the second slot keeps 111.
		Assert.Equal("122,111,0", skills());

		// 亡魂: 資材のレア度の費用と成功率
		Run("call SkillChangeCharacterSelectPanel.OnClick_CharacterSelectButton " + ryonen);
		Run("call SkillChangeSkillCellButton[1].OnClick_ButtonDelete");
		Run("call SkillChangeMaterialCharacterSelectPanel.OnClick_MaterialCharacterSelectButton " + Id("鉄斎"));
		// Deleting with tessai as material shows a 100% chance, so the roll always succeeds.
		Assert.Contains("textProbability: 100%", Screen());
		Run("call SkillChangeDeleteConfirmPanel.OnClick_EnterButton");
		Run("call SkillChangeDirectFrame.AnimationEnd");
		Assert.Contains("亡魂は成功しました", Screen());
		Run("click DialogButton");
		// Only the second slot is cleared. tessai is consumed as material, which leaves ryonen
		// alone.
		Assert.Equal("122,0,0", skills());
		Assert.Equal(1, Count("select * from trn_character_stack"));
		Assert.Equal(1, Count("select * from trn_player_unit"));
		// 10000 minus 2800 spent over the three operations, 500 of them for the first.
		Assert.Equal("7200", Value("select game_coin from trn_player"));
	}
}
