/*
 * Drives the shop scenes on a new account: buying, selling, the gacha and its result animation,
 * and presents. Tests issue script commands, read the cells of the active lists, and compare
 * screen text with the local tables and the player's coins. Steps within a test run in order and
 * share state, so each step starts from what the earlier ones bought, spent or received.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 8: Boltac's shop (buy, sell), the gacha and its result, presents.
public class ShopTests : GameTest
{
	// 一覧に並んだセル (元になるプレハブの置き物は除く)
	private static T[] Listed<T>() where T : Component
	{
		// Rows are told apart from templates by their parent's name, m_Content; a list with no
		// rows gives an empty array.
		return PlayerLoop.ActiveComponents().OfType<T>().Where(c => c.transform.parent.name == "m_Content").ToArray();
	}

	private static string[] Cells<T>(System.Func<T, string> name) where T : Component
	{
		return Listed<T>().Select(name).ToArray();
	}

	private static Transform Find(string path)
	{
		// Looks up a path under the root object named after the first loaded scene.
		return GameObject.Find(PlayerLoop.LoadedScenes[0]).transform.Find(path);
	}

	private static void Buy(string name)
	{
		// Buying takes two steps: the button opens a confirmation and YesButton completes the
		// purchase.
		Run("call BuyScene.OnClick_BuyButton " + name);
		Run("click YesButton");
	}

	[Fact]
	public void ShopHubLeadsToBuyAndSell()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene Shop");
		Assert.Contains("Shop/sceneTitle/sceneNameText: 職人町", Screen());
		Run("call ShopScene.ChangeSubScene Buy");
		Assert.Equal("Buy", Scene());
		Run("call BuyScene.OnClick_ReturnButton Shop");
		Run("call ShopScene.ChangeSubScene Sell");
		Assert.Equal("Sell", Scene());
	}

	[Fact]
	public void BuyListsGoodsOnSaleSortsAndBuys()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene Buy");
		// ミニエー銃は販売期間外
		Assert.Equal(new[] { "木刀", "打刀", "脇差", "火縄銃", "素槍" }, Cells<Buy.BuyCellButton>(c => c.goods.name));
		// 価格高 orders the same five goods by price, highest first; pressing the first cell then
		// shows that good, 火縄銃.
		Run("call BuyScene.OnCloseSortDialog 価格高");
		Assert.Equal(new[] { "火縄銃", "脇差", "素槍", "打刀", "木刀" }, Cells<Buy.BuyCellButton>(c => c.goods.name));
		Run("call BuyCellButton.OnPointerDown 0,0");
		Assert.Contains("weaponStatusInfo/nameText: 火縄銃", Screen());

		// Tab 3 lists items. 反魂香 costs 2,000, so coins go from 11,000 to 9,000, and to 7,000 after
		// the second purchase.
		Run("call BuyScene.ChangeItemList 3");
		Run("call BuyScene.OnClick_BuyButton 反魂香");
		Assert.Contains("価格 : 銭貨 2,000 枚", Screen());
		Run("click YesButton");
		Assert.Contains("反魂香</size>\\nを購入しました", Screen());
		Assert.Contains("Buy/itemCountText: 所持数　1/100", Screen());
		Assert.Contains("GameCoinText:      9,000", Screen());
		Run("click DialogButton");
		Run("call BuyScene.ChangeItemList 3");
		// Stock reads 2 after one purchase, and buy_num counts the purchases; the refusal test's
		// buy_num of 3 leaves none in stock.
		Assert.Contains("在庫：2", Screen());
		Buy("反魂香");
		Assert.Equal("2", Value("select count from trn_item_stack where mst_item_id = 40004"));
		Assert.Equal("2", Value("select buy_num from trn_boltac_shop where mst_boltac_shop_id = 19"));
		Assert.Equal("7000", Value("select game_coin from trn_player"));

		// 並び順は次に来た時も同じ
		Run("call BuyScene.OnClick_ReturnButton Shop");
		Run("call ShopScene.ChangeSubScene Buy");
		// The price sort is kept, so the list opens again with 火縄銃 first.
		Assert.Equal("火縄銃", Cells<Buy.BuyCellButton>(c => c.goods.name)[0]);
	}

	[Fact]
	public void BuyRefusesEachWithItsMessage()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene Buy");
		// Nothing is reset between cases, so each case adds to the state the previous ones left.
		string[][] cases =
		{
			new[] { "insert into trn_item_stack (id, mst_item_id, count) values (900, 40001, 9999)", "3", "握り飯", "所持数が9999個を超えて" },
			new[] { "insert into trn_boltac_shop (id, mst_boltac_shop_id, buy_num) values (901, 19, 3)", "3", "反魂香", "在庫がありません" },
			new[] { "update trn_player set game_coin = 100", "0", "打刀", "銭貨が不足しています" },
			new[] { "update trn_player set max_storage_value = 1", "0", "木刀", "所持数が最大数に達しています" },
		};
		foreach (string[] c in cases)
		{
			// Case one fills item 40001, 握り飯, to 9999. Case four sets storage to 1, and buying a
			// new weapon is then refused as full.
			SqliteManager.ExecuteNonQuery(c[0]);
			Run("call BuyScene.ChangeItemList " + c[1]);
			Run("call BuyScene.OnClick_BuyButton " + c[2]);
			Assert.Contains(c[3], Screen());
			Run("click DialogButton");
		}
		// 持っている道具なら倉庫が一杯でも買える
		SqliteManager.ExecuteNonQuery("update trn_item_stack set count = 5");
		Run("call BuyScene.ChangeItemList 3");
		Run("call BuyScene.OnClick_BuyButton 握り飯");
		Assert.Contains("購入確認", Screen());
		Assert.Equal(0, Count("select * from trn_weapon_stack"));
	}

	[Fact]
	public void SellSelectsUnlockedGoodsAndSells()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene Buy");
		// Two weapons and two 握り飯 are bought; the rice goes into one stack, so the count reads 3
		// of 100.
		Buy("木刀");
		Buy("打刀");
		Run("call BuyScene.ChangeItemList 3");
		Buy("握り飯");
		Buy("握り飯");
		// Locking 10002, which is 打刀, makes that cell unselectable, so selecting every cell prices
		// only 木刀, at 50.
		SqliteManager.ExecuteNonQuery("update trn_weapon_stack set isLock = 1 where mst_weapon_id = 10002");
		Run("call MenuManager.ChangeSubScene Sell");
		Assert.Contains("Sell/itemCountText: 所持数　3/100", Screen());

		foreach (Sell.SellCellButton cell in Listed<Sell.SellCellButton>())
		{
			cell.ChangeItemState();
		}
		// 並べ替えると選択は解ける
		Run("call SortOpenButton.OnClick_SortOpenButton");
		Run("call SortDialog.OnClickSortButton 価格");
		Assert.Contains("Sell/sellMoneyText: 0", Screen());
		Assert.Equal(0, Object.FindObjectOfType<SellScene>().SelectedCount);
		foreach (Sell.SellCellButton cell in Listed<Sell.SellCellButton>())
		{
			cell.ChangeItemState();
		}
		Assert.Contains("Sell/sellMoneyText: 50", Screen());
		Run("call SellScene.OnClick_SellButton");
		Assert.Contains("木刀\\n</size>", Screen());
		Run("click YesButton");
		Assert.Contains("売却しました\\n\\n<color=#975029>合計 : 銭貨 50 枚", Screen());
		Assert.Equal(new[] { "打刀" }, Cells<Sell.SellCellButton>(c => c.goods.name));
		// After the sale 9,950 coins remain, and the locked 打刀 is the only weapon left.
		Assert.Equal("9950", Value("select game_coin from trn_player"));
		Run("click DialogButton");

		// Tab 3 lists the 握り飯 stack. Selecting it prices the whole stack at 24, and selling
		// empties trn_item_stack and raises coins to 9,974.
		Run("call SellScene.ChangeItemList true 3");
		Run("call SellCellButton.ChangeItemState");
		Assert.Contains("Sell/sellMoneyText: 24", Screen());
		Run("call SellScene.OnClick_SellButton");
		Run("click YesButton");
		Assert.Equal(0, Count("select * from trn_item_stack"));
		Assert.Contains("GameCoinText:      9,974", Screen());
		Run("click DialogButton");

		// 一度に選べるのは20個まで
		for (int i = 0; i < 21; i++)
		{
			// Adds 21 guards, one more than the selection cap.
			SqliteManager.ExecuteNonQuery("insert into trn_guard_stack (id, mst_guard_id) values (" + (900 + i) + ", 20001)");
		}
		Run("call SellScene.ChangeItemList true 1");
		foreach (Sell.SellCellButton cell in Listed<Sell.SellCellButton>())
		{
			cell.ChangeItemState();
		}
		Assert.Contains("一度に20個までしか", Screen());
		// The 21st selection is refused with a message, which leaves 20 chosen.
		Assert.Equal(20, Object.FindObjectOfType<SellScene>().SelectedCount);
	}

	[Fact]
	public void GachaListsSeriesAndDraws()
	{
		NewAccount();
		// Ending series 5 in the past removes its cell from the list.
		SqliteManager.ExecuteNonQuery("update mst_summon_series set end_date = '2020-01-01 00:00:00' where id = 5");
		Run("call MenuManager.ChangeSubScene GachaShop");
		Run("call GachaShopScene.ChangeSubScene Gacha");
		Assert.Null(GameObject.Find("gachaCell5"));
		Assert.Contains("gachaCell3/valueText: ×100", Screen());
		// Cell 4 draws with a ticket and the player holds none, so its button is disabled, while
		// cell 3, priced at 100, can be used.
		Assert.Contains("gachaCell4/valueText: ×1   <size=24>所持 0</size>", Screen());
		Assert.False(GameObject.Find("gachaCell4").GetComponentInChildren<UnityEngine.UI.Button>().interactable);
		Assert.True(GameObject.Find("gachaCell3").GetComponentInChildren<UnityEngine.UI.Button>().interactable);

		// One draw from cell 3 adds a fifth character and unit, counts one draw for series 3, and
		// takes 100 points, so 1,000 becomes 900.
		Run("call GachaScene.OnClick_GachaButton gachaCell3");
		Assert.Equal("GachaResult", Scene());
		Assert.Equal(5, Count("select * from trn_character_stack"));
		Assert.Equal(5, Count("select * from trn_player_unit"));
		Assert.Equal("1", Value("select count from trn_summon_series where mst_summon_series_id = 3"));
		Assert.Equal("900", Value("select adventure_point from trn_player"));
		Assert.Contains("AdventurePointText:    900", Screen());

		// 召喚札が無ければ断られる
		Run("call GachaResultScene.OnClick_ReturnButton Gacha");
		Run("call GachaScene.OnClick_GachaButton gachaCell4");
		Assert.Contains("召喚札が不足しています", Screen());
		Assert.Equal("Gacha", Scene());
	}

	[Fact]
	public void GachaResultOpensTheDoorsAndRetries()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene Gacha");
		Run("call GachaScene.OnClick_GachaButton gachaCell3");
		// The newest character's rare sets how many doors appear: gachaFusuma holds 1..rare, so
		// rare 3 gives {1, 2, 3}.
		int rare = int.Parse(Value("select rare from trn_character_stack order by id desc"));
		Assert.Equal(Enumerable.Range(1, rare).ToArray(), GameManager.instance.gachaFusuma);
		Assert.Contains("status/nameText: " + Value("select name from trn_character_stack order by id desc"), Screen());

		// 扉を一枚ずつ開け, 最後の扉で終わる
		for (int i = 0; i < rare; i++)
		{
			// A drag from x 400 to x 550 opens the current door. Every door but the last sets
			// Next, and AnimationEnd moves on to the next door; the last door sets End instead.
			Run("call GachaResultFusuma.OnBeginDrag 400,500");
			Run("call GachaResultFusuma.OnDrag 550,500");
			if (i < rare - 1)
			{
				Assert.True(Find("Fusuma" + i + "/currentAnimation").GetComponent<Animator>().GetBool("Next"));
				Run("call GachaResultFusuma.AnimationEnd");
			}
		}
		Assert.True(Find("Fusuma" + (rare - 1) + "/currentAnimation").GetComponent<Animator>().GetBool("End"));
		// After the particles, the last door is hidden, and the remaining animation ends lead to
		// the retry button.
		Run("call GachaResultFusuma.PlayParticle");
		Run("call GachaResultFusuma.AnimationEnd");
		Assert.False(Find("Fusuma" + (rare - 1)).gameObject.activeSelf);
		Assert.Equal("", Run("call GachaResultCircle.AnimationEnd"));
		Assert.Equal("", Run("call GachaResultCutIn.AnimationEnd"));
		Run("call GachaResultStatus.AnimationEnd");
		Assert.True(Find("status/retryGachaButton").gameObject.activeSelf);

		// もう一度 (また払う). 払えなくなると再召喚ボタンは出ず, サーバーも断る
		for (int i = 0; i < 8; i++)
		{
			Api("gacha/do_summon", "mst_summon_series_id", "3");
		}
		Run("call GachaResultScene.OnClick_RetryGachaButton");
		Assert.Equal("0", Value("select adventure_point from trn_player"));
		Assert.Equal(6, Count("select * from trn_character_stack"));
		Run("call GachaResultStatus.AnimationEnd");
		// With no points left the retry button stays hidden, and calling the retry anyway brings
		// up the refusal.
		Assert.False(Find("status/retryGachaButton").gameObject.activeSelf);
		Run("call GachaResultScene.OnClick_RetryGachaButton");
		Assert.Contains("銀貨が不足しています", Screen());

		Run("call GachaResultScene.OnClick_ReturnButton GachaShop");
		Assert.Equal("GachaShop", Scene());
	}

	[Fact]
	public void PresentsAreReadReceivedAndRefusedOnceReceived()
	{
		NewAccount();
		Run("call MenuManager.ChangeSubScene Present");
		// A new account has these five presents, in this order.
		Assert.Equal(new[] { "サムライスキーマへようこそ", "開始記念の金貨", "旅立ちの握り飯", "召喚札の贈物", "入隊の支度" }, Cells<Present.PresentCellButton>(c => c.box.title));
		Run("call PresentScene.Onclick_PresentBox サムライスキーマへようこそ");
		Assert.Contains("detailPanel/messageText: 志士の皆様", Screen());
		Run("call PresentScene.Onclick_PresentBox 旅立ちの握り飯");
		Assert.Contains("detailPanel/rewardText: ・握り飯　×　10\\n・銭貨　×　1000", Screen());
		// The two boxes that were opened now have view_flg 1; the rest stay at 0.
		Assert.Equal(new[] { "1", "0", "1", "0", "0" }, Cells<Present.PresentCellButton>(c => c.box.view_flg.ToString()));

		Run("call PresentScene.OnClick_YesButton");
		Assert.Contains("贈物を受け取りました\\n\\n握り飯 × 10\\n銭貨 × 1000", Screen());
		// Receiving adds 1,000 coins to 11,000, giving 12,000, and adds 10 of item 40001.
		Assert.Contains("GameCoinText:     12,000", Screen());
		Assert.Equal("10", Value("select count from trn_item_stack where mst_item_id = 40001"));
		Run("click DialogButton");
		// 受け取った贈物は最後. 絞り込むと受け取った贈物と読んだお知らせが消える
		Assert.Equal("旅立ちの握り飯", Cells<Present.PresentCellButton>(c => c.box.title).Last());
		Run("call PresentScene.FilteringList Unreceived");
		Assert.Equal(new[] { "開始記念の金貨", "召喚札の贈物", "入隊の支度" }, Cells<Present.PresentCellButton>(c => c.box.title));
		Run("call PresentScene.FilteringList All");

		Run("call PresentScene.OnClick_BulkButton");
		Assert.Contains("贈物を一括で受け取りますか？", Screen());
		// The bulk receipt takes the remaining gifts: RG then shows 150 and the ticket's
		// free_count is 1.
		Run("click YesButton");
		Assert.Contains("金貨 × 50\\n召喚札 × 1", Screen());
		Assert.Contains("RGText:     150", Screen());
		Assert.Equal("1", Value("select free_count from trn_ticket_stack where mst_ticket_id = 2"));
		Run("click DialogButton");
		// With nothing left to receive, the bulk button is disabled.
		Assert.False(Object.FindObjectOfType<PresentScene>().GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == "bulkButton").interactable);

		Run("call PresentScene.Onclick_PresentBox 開始記念の金貨");
		// Receiving the same box a second time is refused, and free_rg stays at 150.
		Run("call PresentScene.OnClick_YesButton");
		Assert.Contains("贈物を受け取れませんでした", Screen());
		Assert.Equal("150", Value("select free_rg from trn_player"));
	}
}
