/*
 * Runs the sell screen. It lists the goods of one type as SellCellButton cells, tracks how many
 * are selected and their total price, and sells the selection through the server. Tabs and the
 * sort dialog rebuild the list through ChangeItemList or OnCloseSortDialog, and both reset the
 * selection because the old cells are destroyed. The sell button gathers the selected goods into
 * goodsList and asks for confirmation; ExecSell posts that list, and SellCallback updates the
 * local database and rebuilds the list. Sort choices are stored per type in PlayerPrefsHelper and
 * applied in CreateGoodsList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Sell;
using mst;

public class SellScene : MonoBehaviour
{
    /// <summary>
    /// Cap on goods selected at one time; SellCellButton reads it to refuse further selections.
    /// </summary>
    [Header("Inspector")]
    public int maxSellCount = 20;

    [SerializeField]
    private SubTitle subTitle;

    [SerializeField]
    private Text itemCountText;

    [SerializeField]
    private string[] tabName;

    [SerializeField]
    private GameObject tabLayout;

    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private Text sellMoneyText;

    [SerializeField]
    private Button sellButton;

    [SerializeField]
    private SortOpenButton sortOpenButton;

    [Header("Prefab")]
    [SerializeField]
    private TabToggle tabToggle;

    [SerializeField]
    private SellCellButton sellCellButton;

    [SerializeField]
    private ItemStatus itemStatus;

    /// <summary>
    /// Number of selected cells. OnClick_ChangeSelected raises or lowers it, and it goes back to 0
    /// whenever the cells are rebuilt.
    /// </summary>
    private int selectedCount;

    /// <summary>
    /// Total of the current selection, recomputed on every selection change. Rebuilding the list
    /// does not clear it, so SellCallback still reports the amount chosen before the refresh.
    /// </summary>
    private long price;

    /// <summary>
    /// Goods gathered by OnClick_SellButton and sent by ExecSell; CreateGoodsList uses a local
    /// variable of the same name and leaves this field alone.
    /// </summary>
    private List<Goods> goodsList = new List<Goods>();

    /// <summary>
    /// Type currently listed; Refresh and the sort dialog rebuild the list for this type.
    /// </summary>
    private def.GoodsType goodsType;

    public int SelectedCount
    {
        get
        {
            return this.selectedCount;
        }
    }

    // Use this for initialization
    private void Start()
    {
        util.MonoSingleton<GameManager>.instance.InitMenuScene();
        subTitle.SetInformation("◆売却　<size=24>売却する品を選択してください</size>");

        // Builds the first list for the default value of goodsType, before any tab is chosen.
        Refresh();

        UpdateItemCountText();

        sellMoneyText.text = "0";

        // タブ初期化
        for (int i = 0; i < tabName.Length; ++i)
        {
            TabToggle toggle = Instantiate(tabToggle);
            toggle.name = tabToggle.name + i.ToString();
            toggle.SetInformation(i, tabName[i]);
            toggle.transform.SetParent(tabLayout.transform, false);
            EventTrigger eventTrigger = toggle.GetComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener((eventData) =>
            {
                SelectTab(eventData);
            });
            eventTrigger.triggers.Add(entry);
        }
        // Binds the sort button to the stored weapon sort choice, and OnCloseSortDialog receives
        // the chosen name.
        sortOpenButton.Init(PlayerPrefsHelper.SortSellWeapon, OnCloseSortDialog);
    }

    private void SelectTab(BaseEventData eventData)
    {
        util.MonoSingleton<AudioManager>.instance.PlaySelect();
        // eventDataからtoggleのindexの取得
        TabToggle toggle = eventData.selectedObject.GetComponent<TabToggle>();
        // The toggle's index is cast straight to GoodsType in ChangeItemList, so the order of
        // tabName must match the GoodsType values.
        ChangeItemList(true, toggle.index);
    }

    // アイテム数テキスト更新
    private void UpdateItemCountText()
    {
        common.Player playerData = PlayerDatabase.GetPlayerData();
        int storage_count = GoodsDatabase.GetStorageCount();
        this.itemCountText.text = "所持数　" + storage_count + "/" + playerData.max_storage_value;
        // At or over capacity the count turns red: 100 of 100 is red, 99 of 100 is white.
        if (storage_count >= playerData.max_storage_value)
        {
            this.itemCountText.color = Color.red;
        }
        else
        {
            this.itemCountText.color = Color.white;
        }
    }

    // 一覧画面の生成、初期化
    public void ChangeItemList(bool isResetPosition, int type = -1)
    {
        //アイテム選択チェックの初期化
        sellMoneyText.text = "0";
        // The old cells and their selection are about to be destroyed, so the count, the shown
        // total and the sell button are reset with them.
        selectedCount = 0;
        sellButton.interactable = false;

        //前のリストを削除
        scrollRect.content.DestroyChildren();

        // 種別が指定されたときのみ
        if (type != -1)
        {
            // Reached for any value other than -1. Refresh always passes the current type, so it
            // also rebinds the sort button, and only weapon, guard and accessory have a stored
            // sort choice.
            goodsType = (def.GoodsType)type;
            //ソートプリベット更新
            switch (goodsType)
            {
                case def.GoodsType.Weapon:
                    sortOpenButton.Init(PlayerPrefsHelper.SortSellWeapon, OnCloseSortDialog);
                    break;
                case def.GoodsType.Guard:
                    sortOpenButton.Init(PlayerPrefsHelper.SortSellGuard, OnCloseSortDialog);
                    break;
                case def.GoodsType.Accessory:
                    sortOpenButton.Init(PlayerPrefsHelper.SortSellAccessory, OnCloseSortDialog);
                    break;
            }
        }
        // リスト生成
        CreateGoodsList();
        if (isResetPosition == true)
        {
            // A normalized position of 1 scrolls to the top; itemStatusCloseCallback passes false
            // to keep the user's place.
            this.scrollRect.verticalNormalizedPosition = 1f;
        }
    }

    // 選択状態の変更ボタン 選択状態によってボタンの有効化
    public void OnClick_ChangeSelected(bool isSelected)
    {
        util.MonoSingleton<AudioManager>.instance.PlaySelect();

        // ToPlusMinus turns the new selection state into the step applied to the count.
        selectedCount += isSelected.ToPlusMinus();

        // Selling is enabled only while at least one cell is selected.
        this.sellButton.interactable = selectedCount > 0;

        // 値段の表示計算
        price = 0;
        // The total is rebuilt from every selected cell rather than adjusted by the one that
        // changed. An Item counts its whole stack, so a stack of 3 priced at 100 plus a weapon
        // priced at 500 gives 800.
        foreach (Transform obj in scrollRect.content)
        {
            SellCellButton button = obj.GetComponent<SellCellButton>();
            if (button.isSelected == true)
            {
                if (button.GetGoods().goodsType == def.GoodsType.Item)
                {
                    Item item = (Item)button.GetGoods();
                    price += item.sale_price * item.count;
                }
                else
                {
                    price += button.GetGoods().sale_price;
                }
            }
        }
        this.sellMoneyText.text = price.ToCommaFormat();
    }

    // 売却ボタン押された時の確認ダイアログ
    public void OnClick_SellButton()
    {
        util.MonoSingleton<AudioManager>.instance.PlayYes();

        // The question is rich text: the item lines sit inside a size tag, and the total sits
        // inside a color tag using the game coin colour.
        string question = "これらのアイテムを売却します" +
            System.Environment.NewLine + System.Environment.NewLine +
            "<size=26>";

        // Cleared first so that ExecSell sends only the cells selected right now.
        goodsList.Clear();
        long totalPrice = 0;

        foreach (Transform obj in scrollRect.content)
        {
            SellCellButton button = obj.GetComponent<SellCellButton>();
            if (button.isSelected == true)
            {
                Goods g = button.GetGoods();
                if (g.goodsType == def.GoodsType.Item)
                {
                    Item item = (Item)g;
                    question += item.name + " x " + item.count + System.Environment.NewLine;
                    totalPrice += item.sale_price * item.count;
                }
                else
                {
                    question += g.name + System.Environment.NewLine;
                    totalPrice += g.sale_price;
                }

                goodsList.Add(g);
            }
        }

        question += "</size>" + System.Environment.NewLine;
        question += "<color=" + def.GameSystem.GetCoinHtmlString(def.CoinType.game_coin) + ">";
        question += "合計 : 銭貨 " + totalPrice.ToCommaFormat() + " 枚";
        question += "</color>" + System.Environment.NewLine + System.Environment.NewLine;
        question += "よろしいですか？";
        // ExecSell runs only if the player confirms the question dialog.
        util.MonoSingleton<DialogManager>.instance.modalDialog.Question(question, "売却確認", () =>
        {
            ExecSell();
        });
    }

    // 売却処理 ボタン押したら処理を開始する
    public void ExecSell()
    {
        // The wait dialog stays up until SellCallback closes it.
        util.MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
        // Sends goodsList as filled by OnClick_SellButton, so that call must come first.
        var send = new send.send_BoltacShopSell(goodsList);
        util.MonoSingleton<HttpManager>.instance.Post(URL.BOLTACSHOP_SELL, send, SellCallback);
    }

    private void SellCallback(string json)
    {
        Debug.Log(json);
        // Closed before the reply is checked, so it is gone on both the failure path and the
        // success path.
        util.MonoSingleton<DialogManager>.instance.waitDialog.Close();
        response.response_BoltacShopSell res;
        // A reply that fails the check ends here and nothing local changes; the modal dialog is
        // handed to CheckResponse for its use.
        if (util.ResponseHelper.CheckResponse(json, out res, util.MonoSingleton<DialogManager>.instance.modalDialog) == false)
        {
            return;
        }

        // サーバとの整合性が取れたら
        if (GoodsDatabase.Delete(res) == false)
        {
            // サーバ側は問題ないが、端末の操作に問題有り
            util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
            // A failed local delete stops before the refresh, so the list still shows the same
            // cells.
            return;
        }

        // Rebuilds the list from the database for the current type, which clears the selection,
        // then refreshes the storage count.
        Refresh();

        UpdateItemCountText();

        // SE
        util.MonoSingleton<AudioManager>.instance.PlaySE("se_0013", 0f);

        // 売却した結果を表示
        util.MonoSingleton<DialogManager>.instance.modalDialog.Message("売却しました" + "\n" + "\n" +
            "<color=" + def.GameSystem.GetCoinHtmlString(def.CoinType.game_coin) + ">" +
            "合計 : 銭貨 " + price.ToCommaFormat() + " 枚" +
            "</color>", "売却完了");
    }

    // コールバック
    private void OnCloseDialog(int n)
    {
        // Rebuilds the list and the storage count in the same way as after a sale.
        Refresh();
        UpdateItemCountText();
    }

    // 戻るボタンコールバック
    public void OnClick_ReturnButton(string sceneName)
    {
        // Plays the return sound before leaving for the named sub-scene.
        util.MonoSingleton<AudioManager>.instance.PlayReturn();
        ChangeSubScene(sceneName);
    }

    // サブシーン遷移
    public void ChangeSubScene(string sceneName)
    {
        util.MonoSingleton<GameManager>.instance.ChangeSubScene(sceneName);
    }

    public void Refresh()
    {
        // Always passes the current type, so ChangeItemList takes its type branch and rebinds the
        // sort button.
        ChangeItemList(true, (int)goodsType);
    }

    private void CreateGoodsList()
    {
        //ソート有効
        sortOpenButton.setEnable(true);

        // A local list separate from the goodsList field; the sort below only reorders this one.
        List<Goods> goodsList = GoodsDatabase.GetGoodsStacks(goodsType, false);

        // Weapon, guard and accessory each pick a sort preset, a status type and an order based on
        // their stored choice; any other type gets the item status type and a disabled sort
        // button.
        switch (goodsType)
        {
            case def.GoodsType.Weapon:
                sortOpenButton.changeSortPreset(def.SortPreset.TrnWeapons);
                itemStatus.setStatusType(ItemStatus.ItemStatusType.TrnWeapon);
                switch (PlayerPrefsHelper.SortSellWeapon)
                {
                    case "鍛錬":
                        goodsList.Sort((a, b) =>
                        {
                            // Every comparator returns b minus a, which gives descending order:
                            // training 5 for a and 8 for b returns 3, so b comes first.
                            return ((Weapon)b).training_value - ((Weapon)a).training_value;
                        });
                        break;
                    case "改良":
                        // Sorts by how many enchant slots are filled, with the most filled first.
                        goodsList.Sort(CompareByEnchant);
                        break;
                    case "価格":
                        goodsList.Sort((a, b) =>
                        {
                            // The difference is cast to int because Sort needs an int result.
                            return (int)(((Weapon)b).sale_price - ((Weapon)a).sale_price);
                        });
                        break;
                    case "攻撃力":
                        goodsList.Sort((a, b) =>
                        {
                            return ((Weapon)b).max_power - ((Weapon)a).max_power;
                        });
                        break;
                    case "攻撃回数":
                        goodsList.Sort((a, b) =>
                        {
                            return ((Weapon)b).attack_count - ((Weapon)a).attack_count;
                        });
                        break;
                    case "命中":
                        goodsList.Sort((a, b) =>
                        {
                            return ((Weapon)b).hit - ((Weapon)a).hit;
                        });
                        break;
                    default:
                        // Any other stored choice, including an unset one, sorts by rare, highest
                        // first.
                        goodsList.Sort((a, b) =>
                        {
                            return ((Weapon)b).rare - ((Weapon)a).rare;
                        });
                        break;
                }
                break;
            case def.GoodsType.Guard:
                sortOpenButton.changeSortPreset(def.SortPreset.TrnGoods);
                itemStatus.setStatusType(ItemStatus.ItemStatusType.TrnGuard);
                switch (PlayerPrefsHelper.SortSellGuard)
                {
                    case "鍛錬":
                        goodsList.Sort((a, b) =>
                        {
                            return ((Guard)b).training_value - ((Guard)a).training_value;
                        });
                        break;
                    case "改良":
                        goodsList.Sort(CompareByEnchant);
                        break;
                    case "価格":
                        goodsList.Sort((a, b) =>
                        {
                            return (int)(b.sale_price - a.sale_price);
                        });
                        break;
                    case "撃剣耐性":
                        goodsList.Sort((a, b) =>
                        {
                            return ((Guard)b).physical_defense - ((Guard)a).physical_defense;
                        });
                        break;
                    case "砲撃耐性":
                        goodsList.Sort((a, b) =>
                        {
                            return ((Guard)b).magic_defense - ((Guard)a).magic_defense;
                        });
                        break;
                    case "回避率":
                        goodsList.Sort((a, b) =>
                        {
                            return ((Guard)b).evasion_rate - ((Guard)a).evasion_rate;
                        });
                        break;
                    default:
                        goodsList.Sort((a, b) =>
                        {
                            return ((Guard)b).rare - ((Guard)a).rare;
                        });
                        break;
                }
                break;
            case def.GoodsType.Accessory:
                sortOpenButton.changeSortPreset(def.SortPreset.TrnGoods);
                itemStatus.setStatusType(ItemStatus.ItemStatusType.TrnAccessory);
                switch (PlayerPrefsHelper.SortSellAccessory)
                {
                    case "鍛錬":
                        goodsList.Sort((a, b) =>
                        {
                            return ((Accessory)b).training_value - ((Accessory)a).training_value;
                        });
                        break;
                    case "改良":
                        goodsList.Sort(CompareByEnchant);
                        break;
                    case "価格":
                        goodsList.Sort((a, b) =>
                        {
                            return (int)(b.sale_price - a.sale_price);
                        });
                        break;
                    case "撃剣耐性":
                        goodsList.Sort((a, b) =>
                        {
                            return ((Accessory)b).physical_defense - ((Accessory)a).physical_defense;
                        });
                        break;
                    case "砲撃耐性":
                        goodsList.Sort((a, b) =>
                        {
                            return ((Accessory)b).magic_defense - ((Accessory)a).magic_defense;
                        });
                        break;
                    case "回避率":
                        goodsList.Sort((a, b) =>
                        {
                            return ((Accessory)b).evasion_rate - ((Accessory)a).evasion_rate;
                        });
                        break;
                    default:
                        goodsList.Sort((a, b) =>
                        {
                            return ((Accessory)b).rare - ((Accessory)a).rare;
                        });
                        break;
                }
                break;
            default:
                itemStatus.setStatusType(ItemStatus.ItemStatusType.TrnItem);
                // Goods of other types are shown in the order GetGoodsStacks returns, with sorting
                // turned off.
                sortOpenButton.setEnable(false);
                break;
        }

        for (int i = 0; i < goodsList.Count; ++i)
        {
            Goods g = goodsList[i];
            // One cell per goods entry, in the sorted order.
            SellCellButton cell = scrollRect.content.InstantiateChild<SellCellButton>(sellCellButton.gameObject);
            cell.SetInformation(g);
        }

        // Closing the status view rebuilds the list without scrolling back to the top.
        itemStatus.setCallbackClose(itemStatusCloseCallback);
    }

    private void OnCloseSortDialog(string buttonName)
    {
        // The chosen sort name is stored only for the three equipment types; for any other type it
        // is dropped.
        switch (goodsType)
        {
            case def.GoodsType.Weapon:
                PlayerPrefsHelper.SortSellWeapon = buttonName;
                break;
            case def.GoodsType.Guard:
                PlayerPrefsHelper.SortSellGuard = buttonName;
                break;
            case def.GoodsType.Accessory:
                PlayerPrefsHelper.SortSellAccessory = buttonName;
                break;
        }

        // The same reset and rebuild as ChangeItemList, but the type and the sort button binding
        // stay as they are.
        sellMoneyText.text = "0";
        selectedCount = 0;
        sellButton.interactable = false;
        scrollRect.content.DestroyChildren();
        CreateGoodsList();
        scrollRect.verticalNormalizedPosition = 1f;
    }

    static private int CompareByEnchant(Goods a, Goods b)
    {
        // Counts the non-zero ids among the six enchant slots on each side; both goods must be
        // Equipment, or the casts throw.
        int aEnchantCount = 0;
        int bEnchantCount = 0;
        if (((Equipment)a).mst_enchant_id_1 != 0)
        {
            aEnchantCount++;
        }
        if (((Equipment)a).mst_enchant_id_2 != 0)
        {
            aEnchantCount++;
        }
        if (((Equipment)a).mst_enchant_id_3 != 0)
        {
            aEnchantCount++;
        }
        if (((Equipment)a).mst_enchant_id_4 != 0)
        {
            aEnchantCount++;
        }
        if (((Equipment)a).mst_enchant_id_5 != 0)
        {
            aEnchantCount++;
        }
        if (((Equipment)a).mst_enchant_id_6 != 0)
        {
            aEnchantCount++;
        }
        if (((Equipment)b).mst_enchant_id_1 != 0)
        {
            bEnchantCount++;
        }
        if (((Equipment)b).mst_enchant_id_2 != 0)
        {
            bEnchantCount++;
        }
        if (((Equipment)b).mst_enchant_id_3 != 0)
        {
            bEnchantCount++;
        }
        if (((Equipment)b).mst_enchant_id_4 != 0)
        {
            bEnchantCount++;
        }
        if (((Equipment)b).mst_enchant_id_5 != 0)
        {
            bEnchantCount++;
        }
        if (((Equipment)b).mst_enchant_id_6 != 0)
        {
            bEnchantCount++;
        }
        // More enchants sort first: a with 2 and b with 4 returns 2, which puts b ahead.
        return bEnchantCount - aEnchantCount;
    }

    public void itemStatusCloseCallback(long i)
    {
        // Keeps the scroll position and the type, but still clears the selection because the cells
        // are rebuilt.
        ChangeItemList(false, (int)goodsType);
    }
}
