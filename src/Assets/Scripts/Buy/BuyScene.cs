/*
 * Drives the shop purchase screen. It builds tab toggles from tabName and fills a scroll list with
 * one BuyCellButton per goods entry whose sale window contains the current time. A purchase runs
 * from local checks, through a confirmation dialog, to a server request. Each tab's index is cast
 * to GoodsType, so tab order must match that enum. Lists are sorted by a key stored in
 * PlayerPrefsHelper for each goods type, and closing the sort dialog writes that key back and
 * rebuilds the list. OnClick_BuyButton caches the chosen item's name and shop id, and the confirm
 * step and response callback read them later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

using mst;
using send;
using common;
using response;
using Buy;
using util;
using def;

public class BuyScene : MonoBehaviour
{
    [SerializeField]
    [Header("Inspector")]
    private SubTitle subTitle;
    [SerializeField]
    private Text itemCountText;

    //　リストタイプ選択
    [SerializeField]
    private String[] tabName;
    [SerializeField]
    private GameObject tabLayout;

    //　購入アイテムリスト
    [SerializeField]
    private ScrollRect scrollView;

    [SerializeField]
    private SortOpenButton sortOpenButton;

    [Header("Prefab")]
    [SerializeField]
    private TabToggle tabToggle;
    [SerializeField]
    private BuyCellButton BuyCellBtn;

    //　キャッシュ用
    private string itemName;
    private long mst_boltac_shop_id;
    /// <summary>
    /// Index of the last selected tab, used to rebuild the same list after a successful purchase.
    /// </summary>
    private int listType;
    /// <summary>
    /// Type of the list on screen; OnCloseSortDialog uses it to pick which sort key to save and
    /// which list to rebuild.
    /// </summary>
    private GoodsType goodsType;

    // Use this for initialization
    void Start()
    {
        GameManager.instance.InitMenuScene();
        subTitle.SetInformation("◆購入　<size=24>購入する品を選択してください</size>");
        UpdateItemCountText();

        // Start builds the weapon list directly instead of calling ChangeItemList, so listType and
        // goodsType keep their default values until a tab is pressed.
        CreateWeaponList();
        for (int i = 0; i < tabName.Length; ++i)
        {
            TabToggle tog = Instantiate(tabToggle);
            tog.name = tabToggle.name + i;
            tog.SetInformation(i, tabName[i]);
            tog.transform.SetParent(tabLayout.transform, false);

            EventTrigger eventTrigger = tog.GetComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            // SelectTab finds the tab through eventData.selectedObject rather than the captured
            // toggle, so it depends on the event system having selected the pressed tab.
            entry.callback.AddListener((eventData)=>{
            SelectTab(eventData);
            });
            eventTrigger.triggers.Add(entry);
        }

        sortOpenButton.Init(PlayerPrefsHelper.SortBuyWeapon, OnCloseSortDialog);
    }
    private void SelectTab(BaseEventData eventData)
    {
        AudioManager.instance.PlaySelect();
        TabToggle toggle = eventData.selectedObject.GetComponent<TabToggle>();
        listType = toggle.index;
        ChangeItemList(toggle.index);
    }
    //　所持数更新
    private void UpdateItemCountText()
    {
        Player p = PlayerDatabase.GetPlayerData();
        int storageCount = GoodsDatabase.GetStorageCount();
        itemCountText.text = "所持数　" + storageCount + "/" + p.max_storage_value;
        // At or above capacity the count turns red, e.g. 50/50 is red and 49/50 is white.
        if (storageCount >= p.max_storage_value)
        {
            itemCountText.color = Color.red;
        }
        else
        {
            itemCountText.color = Color.white;
        }

    }
    //　リスト切り替え
    public void ChangeItemList(int type)
    {
        DeleteItemList();

        goodsType = (def.GoodsType)type;

        // Re-enabled on every switch because the Item case disables it.
        sortOpenButton.setEnable(true);

        switch (goodsType)
        {
            case def.GoodsType.Weapon:
                sortOpenButton.Init(PlayerPrefsHelper.SortBuyWeapon, OnCloseSortDialog);
                sortOpenButton.changeSortPreset(SortPreset.MstWeapons);
                CreateWeaponList();
                break;
            case def.GoodsType.Guard:
                sortOpenButton.Init(PlayerPrefsHelper.SortBuyGuard, OnCloseSortDialog);
                sortOpenButton.changeSortPreset(SortPreset.MstGoods);
                CreateGuardList();
                break;
            case def.GoodsType.Accessory:
                sortOpenButton.Init(PlayerPrefsHelper.SortBuyAccessory, OnCloseSortDialog);
                sortOpenButton.changeSortPreset(SortPreset.MstGoods);
                CreateAccessoryList();
                break;
            case def.GoodsType.Item:
                // The item list has no sort options, so the button is disabled and CreateItemList
                // applies no sort.
                sortOpenButton.setEnable(false);
                CreateItemList();
                break;
        }

        //　スクロールバーを一番上に
        scrollView.verticalNormalizedPosition = 1.0f;

    }
    private void DeleteItemList()
    {
        foreach (Transform child in scrollView.content.transform)
        {
            // Destroy takes effect at the end of the frame, so the old cells are still children
            // while the new ones are added in the same call.
            Destroy(child.gameObject);
        }
    }
    //　アイテム生成
    private void CreateWeaponList()
    {
        List<Weapon> list = ShopDatabase.GetWeaponList();

        // A key that matches no case, including the default key, leaves the list in the order
        // ShopDatabase returned. The two price keys sort ascending and descending; every other key
        // sorts highest first.
        switch (PlayerPrefsHelper.SortBuyWeapon)
        {
            case "デフォルト":
                break;
            case "価格低":
                // Ascending by price: for prices 300 and 100 the comparison gives 200, so the 100
                // entry comes first.
                list.Sort((a, b) => { return (int)(a.price - b.price); });
                break;
            case "価格高":
                list.Sort((a, b) => { return (int)(b.price - a.price); });
                break;
            case "レア":
                list.Sort((a, b) => { return b.rare - a.rare; });
                break;
            case "攻撃力":
                list.Sort((a, b) => { return b.max_power - a.max_power; });
                break;
            case "攻撃回数":
                list.Sort((a, b) => { return b.attack_count - a.attack_count; });
                break;
            case "命中":
                list.Sort((a, b) => { return b.hit - a.hit; });
                break;
        }

        // An entry is shown only when Start_datetime <= now <= End_datetime, with both ends
        // inclusive.
        var now = GameManager.instance.GetCurrentDateTime();
        foreach (Weapon w in list)
        {
            //　表示できるアイテムのみ表示
            if (now.CompareTo(w.Start_datetime) >= 0 && now.CompareTo(w.End_datetime) <= 0)
            {
                BuyCellButton btn = Instantiate(BuyCellBtn);
                btn.transform.SetParent(scrollView.content.transform, false);
                btn.SetInformation(w);
            }
        }
    }
    private void CreateGuardList()
    {
        List<Guard> list = ShopDatabase.GetGuardList();

        switch (PlayerPrefsHelper.SortBuyGuard)
        {
            case "デフォルト":
                break;
            case "価格低":
                list.Sort((a, b) => { return (int)(a.price - b.price); });
                break;
            case "価格高":
                list.Sort((a, b) => { return (int)(b.price - a.price); });
                break;
            case "レア":
                list.Sort((a, b) => { return b.rare - a.rare; });
                break;
            case "撃剣耐性":
                list.Sort((a, b) => { return b.physical_defense - a.physical_defense; });
                break;
            case "砲撃耐性":
                list.Sort((a, b) => { return b.magic_defense - a.magic_defense; });
                break;
            case "回避率":
                list.Sort((a, b) => { return b.evasion_rate - a.evasion_rate; });
                break;
        }

        var now = GameManager.instance.GetCurrentDateTime();
        foreach (Guard w in list)
        {
            //　表示できるアイテムのみ表示
            if (now.CompareTo(w.Start_datetime) >= 0 && now.CompareTo(w.End_datetime) <= 0)
            {
                BuyCellButton btn = Instantiate(BuyCellBtn);
                btn.transform.SetParent(scrollView.content.transform, false);
                // Sets unit scale straight away; the other list builders leave this to
                // BuyCellButton.Start.
                btn.transform.localScale = Vector3.one;
                btn.SetInformation(w);
            }
        }

    }
    private void CreateAccessoryList()
    {
        List<Accessory> list = ShopDatabase.GetAccessoryList();

        switch (PlayerPrefsHelper.SortBuyAccessory)
        {
            case "デフォルト":
                break;
            case "価格低":
                list.Sort((a, b) => { return (int)(a.price - b.price); });
                break;
            case "価格高":
                list.Sort((a, b) => { return (int)(b.price - a.price); });
                break;
            case "レア":
                list.Sort((a, b) => { return b.rare - a.rare; });
                break;
            case "撃剣耐性":
                list.Sort((a, b) => { return b.physical_defense - a.physical_defense; });
                break;
            case "砲撃耐性":
                list.Sort((a, b) => { return b.magic_defense - a.magic_defense; });
                break;
            case "回避率":
                list.Sort((a, b) => { return b.evasion_rate - a.evasion_rate; });
                break;
        }

        var now = GameManager.instance.GetCurrentDateTime();
        foreach (Accessory a in list)
        {
            //　表示できるアイテムのみ表示
            if (now.CompareTo(a.Start_datetime) >= 0 && now.CompareTo(a.End_datetime) <= 0)
            {
                BuyCellButton btn = Instantiate(BuyCellBtn);
                btn.transform.SetParent(scrollView.content.transform, false);
                btn.SetInformation(a);
            }
        }

    }
    private void CreateItemList()
    {
        List<Item> list = ShopDatabase.GetItemList();

        var now = GameManager.instance.GetCurrentDateTime();
        foreach (Item i in list)
        {
            //　表示できるアイテムのみ表示
            if (now.CompareTo(i.Start_datetime) >= 0 && now.CompareTo(i.End_datetime) <= 0)
            {
                BuyCellButton btn = Instantiate(BuyCellBtn);
                btn.transform.SetParent(scrollView.content.transform, false);
                btn.SetInformation(i);
            }
        }

    }
    //　購入ボタン押された時
    public void OnClick_BuyButton(BuyCellButton btn)
    {
        AudioManager.instance.PlayYes();

        //　商品名、商品IDを一時保管　ExecuteBuy用
        itemName = btn.goods.name;
        mst_boltac_shop_id = btn.goods.shop_id;

        // Becomes true when the item is already held. The purchase then adds to an existing stack
        // and does not need a free storage slot.
        bool isExistence = false;
        if (btn.goods.goodsType == def.GoodsType.Item)
        {
            //　所持しているなら、空きは必要ない
            int num = GoodsDatabase.getItemCount((int)btn.goods.id);
            // Caps the held count at 9999. With 9999 held, 9999 + 1 exceeds the cap and the
            // purchase stops before any other check.
            if (num + 1 > 9999)
            {
                DialogManager.instance.modalDialog.Message(
                    "所持数が9999個を超えて" + Environment.NewLine + "購入することは出来ません",
                    string.Empty, null);
                return;
            }
            else if (num != 0)
            {
                isExistence = true;
            }
        }

        //　プレイヤー所持データ取得
        Player p = PlayerDatabase.GetPlayerData();

        //　倉庫所持数確認
        int haveNum = GoodsDatabase.GetStorageCount();
        // A full storage blocks the purchase unless the item is already held.
        if (haveNum >= p.max_storage_value && !isExistence)
        {
            DialogManager.instance.modalDialog.Message(
                "所持数が最大数に達しています" + Environment.NewLine + "これ以上購入することは出来ません",
                string.Empty, null);
            return;
        }

        //　商品の料金計算
        var price = btn.goods.price;

        //　所持金が足りていない場合はメッセージ
        if (p.game_coin < price)
        {
            DialogManager.instance.modalDialog.ErrorMessage("銭貨が不足しています", string.Empty,false, null);
            return;
        }

        //　在庫確認　無限は在庫が0
        if (btn.goods.stock != 0 && btn.goods.buy_num >= btn.goods.stock)
        {
            DialogManager.instance.modalDialog.ErrorMessage("在庫がありません", string.Empty,false, null);
            return;
        }
        //　確認メッセージ
        string str = "この商品を購入します" + System.Environment.NewLine + System.Environment.NewLine;
        str += "<size=36>" + itemName + "</size>" + System.Environment.NewLine + System.Environment.NewLine;
        str += "<color=" + def.GameSystem.GetCoinHtmlString(CoinType.game_coin) + ">";
        str += "価格 : 銭貨 " + price.ToCommaFormat() + " 枚";
        str += "</color>" + System.Environment.NewLine + System.Environment.NewLine;
        str += "よろしいですか？";

        // The request is only sent if the player confirms, through the OnClick_ExecuteBuyButton
        // callback.
        DialogManager.instance.modalDialog.Question(str, "購入確認", OnClick_ExecuteBuyButton);
    }
    //　購入ボタン押された後
    public void OnClick_ExecuteBuyButton()
    {
        AudioManager.instance.PlayYes();
        // The wait dialog opened here is closed first thing in BoltacShopBuyCallback.
        DialogManager.instance.waitDialog.Connecting();

        //　購入確認　
        send_BoltacShopBuy data = new send_BoltacShopBuy();
        data.mst_boltac_shop_id = mst_boltac_shop_id;
        // Always requests a single unit.
        data.count = 1;
        HttpManager.instance.Post(URL.BOLTACSHOP_BUY, data, BoltacShopBuyCallback);
    }

    //　リクエスト後
    public void BoltacShopBuyCallback(string json)
    {
        // Closed before the response check, so it is also closed on the error path.
        DialogManager.instance.waitDialog.Close();

        response_BoltacShopBuy res;
        // When the check fails, the method returns and the count, the list and the cached fields
        // stay as they were.
        if (!ResponseHelper.CheckResponse(json, out res, DialogManager.instance.modalDialog))
        {
            return;
        }

        // Runs before the count and list are rebuilt, so both read the data after this call.
        if (!ShopDatabase.Buy(res))
        {
        }

        UpdateItemCountText();
        // Rebuilds the tab the player was on, which refreshes the shown stock and scrolls back to
        // the top.
        ChangeItemList(listType);
        AudioManager.instance.PlaySE("se_0013");
        DialogManager.instance.modalDialog.Message("<size=36>" + itemName + "</size>" + Environment.NewLine + "を購入しました", "購入完了", null);

    }

    //　戻るボタン押された時
    public void OnClick_ReturnButton(string sceneName)
    {
        AudioManager.instance.PlayReturn();
        ChangeSubScene(sceneName);
    }

    public void ChangeSubScene(string sceneName)
    {
        GameManager.instance.ChangeSubScene(sceneName);
    }

    private void OnCloseSortDialog(string buttonName)
    {
        // The Item type falls to default, so no key is saved for it; its sort button is disabled
        // in any case.
        switch (goodsType)
        {
            case GoodsType.Weapon:
                PlayerPrefsHelper.SortBuyWeapon = buttonName;
                DeleteItemList();
                CreateWeaponList();
                break;
            case GoodsType.Guard:
                PlayerPrefsHelper.SortBuyGuard = buttonName;
                DeleteItemList();
                CreateGuardList();
                break;
            case GoodsType.Accessory:
                PlayerPrefsHelper.SortBuyAccessory = buttonName;
                DeleteItemList();
                CreateAccessoryList();
                break;
            default:
                break;
        }
    }
}
