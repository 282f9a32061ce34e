using System;
using System.Linq;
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
}
