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
		public Fixed(double value) { this.value = value; }
		public override double NextDouble() { return value; }
	}

	// 新しいアカウントを作り, サーバーの持ち物 (装備, 珠, 砥石, 秘伝書) を同期してログインする
	private static void SyncedAccount()
	{
		NewAccount();
		Start("Title");
		Run("call TitleScene.OnClick_PlayerSystemButton");
		Run("call TitlePlayerSystemPanel.OnClick_SyncButton");
		Run("click YesButton");
		Run("wait 10");
		Run("click DialogButton");
		Login();
		Run("click DialogButton");
	}

	private static GameServer.Player Player { get { return server.PlayerOf(Device.LoginId); } }

	private static long Id(string name)
	{
		return long.Parse(Value("select id from trn_character_stack where name = '" + name + "'"));
	}

	// 準備: サーバーと端末の行を同じに変える (ダンジョンでの負傷, 装備など)
	private static void Set(string table, long id, string column, JsonNode value)
	{
		Player.Find(table, id)[column] = value;
		SqliteManager.ExecuteNonQuery(string.Format("update {0} set {1} = '{2}' where id = {3}", table, column, value, id));
	}

	private static void Coins(int coin)
	{
		Player.trn_player["game_coin"] = coin;
		SqliteManager.ExecuteNonQuery("update trn_player set game_coin = " + coin);
	}

	// 編成は端末だけが持つ
	private static void LeaveParty(params string[] names)
	{
		foreach (string name in names)
		{
			SqliteManager.ExecuteNonQuery("update local_party_members set character_stack_id = 0 where character_stack_id = " + Id(name));
		}
	}

	[Fact]
	public void EnchantAddsTheJewelsEnchantAndFailsWithoutAFreeSlot()
	{
		SyncedAccount();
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
		Assert.Equal("2", Value("select count from trn_jewel_stack where mst_jewel_id = 1"));

		// 六つの枠が埋まっていると失敗し, 珠だけ減る
		long weapon = long.Parse(Value("select id from trn_weapon_stack"));
		for (int i = 2; i <= 6; i++)
		{
			Set("trn_weapon_stack", weapon, "mst_enchant_id_" + i, 8);
		}
		Run("call EnchantConfirmDialog.OnClick_Button");
		Run("call StrengtheningCellButton.Onclick_Button");
		Run("call EnchantJewelCellButton.OnClick_Button");
		Run("call EnchantCheckDialog.OnClick_YesButton");
		Assert.Contains("改良に失敗しました", Screen());
		Assert.Equal("1", Value("select count from trn_jewel_stack where mst_jewel_id = 1"));
		Assert.Equal("1", Value("select mst_enchant_id_1 from trn_weapon_stack"));
	}

	[Fact]
	public void BlacksmithTrainsWithAStoneAndRefusesPastTheMaxOrWithoutCoins()
	{
		SyncedAccount();
		Run("call MenuManager.ChangeSubScene Blacksmith");
		Run("call BlacksmithSelectPanel.Close");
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
		Assert.Equal("9900", Value("select game_coin from trn_player"));
		Run("call BlacksmithSuccessDialog.OnClick_UnderstandButton");

		GameServer.Server.Dice = new Fixed(0.999);
		Assert.Contains("鍛錬費用: 銭 400", train());
		Assert.Contains("鍛錬に失敗しました", Screen());
		Assert.Equal("1", Value("select training_value from trn_weapon_stack"));
		Assert.Equal("1", Value("select count from trn_training_stone_stack where mst_training_stone_id = 1"));
		Run("click DialogButton");

		Coins(300);
		train();
		Assert.Contains("銭貨が不足しています", Screen());
		Run("click DialogButton");
		Set("trn_weapon_stack", long.Parse(Value("select id from trn_weapon_stack")), "training_value", 3);
		train();
		Assert.Contains("これ以上鍛錬できません", Screen());
		Assert.Equal("1", Value("select count from trn_training_stone_stack where mst_training_stone_id = 1"));
	}

	[Fact]
	public void DevotionUsesASeedAndRaisesItsValueOnSuccess()
	{
		SyncedAccount();
		long ryonen = Id("了然");
		Run("call MenuManager.ChangeSubScene Temple");
		Run("call TempleScene.ChangeSubScene Devotion");
		Assert.Contains("所持数　4/30", Screen());

		GameServer.Server.Dice = new Fixed(0);
		Run("call DevotionScene.OnClick_DevotionInfoButton " + ryonen);
		Assert.Contains("countText: 残り3個", Screen());
		Run("call SelectDevotionSeedPanel.OnClick_SeedButton SeedButton");
		Assert.Contains("撃剣の秘伝書を使用します", Screen());
		Assert.Contains("成功確率60％", Screen());
		Devotion.SelectDevotionSeedPanel panel = UnityEngine.Object.FindObjectOfType<Devotion.SelectDevotionSeedPanel>();
		Func<string> result = () => ((UnityEngine.UI.Text)typeof(Devotion.SelectDevotionSeedPanel).GetField("ResultText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel)).text;
		Run("click YesButton");
		Assert.Equal("撃剣が1上がりました！\n", result());
		Run("call DevotionDirectStage.AnimationEnd");
		Assert.Contains("textParameter3: 9", Screen());
		Assert.Equal("9", Value("select str from trn_character_stack where id = " + ryonen));
		Assert.Equal("2", Value("select count from trn_seed_stack where mst_seed_id = 1"));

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
		Assert.Equal(1, (int)Player.Rows("trn_seed_stack").First(row => (int)row["mst_seed_id"] == 1)["count"]);
	}

	[Fact]
	public void FarewellSendsCharactersAwayForCoinsAndFreesTheirEquipment()
	{
		SyncedAccount();
		long tessai = Id("鉄斎"), gonzo = Id("田中 権三"), weapon = long.Parse(Value("select id from trn_weapon_stack"));
		Set("trn_weapon_stack", weapon, "trn_character_stack_id", tessai);
		Run("call MenuManager.ChangeSubScene Temple");
		Run("call TempleScene.ChangeSubScene Farewell");
		Run("call CheckFarewellPanel.Close");
		// 第一部隊の隊長は選べない
		Assert.False(UnityEngine.Object.FindObjectsOfType<CharacterCellButton>().First(cell => cell.GetCharacter != null && cell.GetCharacter.id == Id("結城 鈴")).GetComponentInChildren<UnityEngine.UI.Button>().interactable);

		Run("call FarewellScene.OnClickCharaListCell " + tessai);
		Run("call FarewellScene.OnClickCharaListCell " + gonzo);
		Assert.Contains("moneyText: 200", Screen());
		Run("call FarewellScene.OnClick_Farewell");
		Assert.Contains("合計 銭貨 : 200 枚", Screen());
		Run("click YesButton");
		Assert.Contains("nameText: 銭貨 : 200枚", Screen());
		Assert.Contains("GameCoinText:     10,200", Screen());
		Assert.Equal(2, Count("select * from trn_character_stack"));
		Assert.Equal(2, Count("select * from trn_player_unit"));
		Assert.Equal(2, Count("select * from local_party_members where character_stack_id > 0"));
		Assert.Equal("0", Value("select trn_character_stack_id from trn_weapon_stack"));
		Assert.Equal(2, Player.Rows("trn_character_stack").Count);
		Run("call CheckFarewellPanel.OnClick_ReturnButton");
		Assert.Contains("所持数　2/30", Screen());
	}
}
