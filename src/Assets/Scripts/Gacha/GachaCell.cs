/*
 * Displays one gacha entry: its payment icon, its cost, and for ticket gachas the number of
 * tickets held. When the player cannot afford it, the icon and text turn gray and the button is
 * disabled. The banner image is fetched through a new AssetBundleGetter instance and set as this
 * cell's sprite when loading completes.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using def;
using Dialog;
using util;

public class GachaCell : MonoBehaviour
{
    //-----------------------------------------
    //  Inspector
    //-----------------------------------------
    [Header("Inspector")]
    [SerializeField]
    private Image payIcon;
    /// <summary>
    /// Indexed by the integer value of GachaPayType.
    /// </summary>
    [SerializeField]
    private Sprite[] paySprite;
    [SerializeField]
    private Text valueText;
    [SerializeField]
    private GameObject ticketStack;
    [SerializeField]
    private Text ticketStackText;
    [SerializeField]
    private Button gachaButton;

    [Header("Prefabs")]
    public AssetBundleGetter assetBundleGetter;

    //-----------------------------------------
    //	Public properties
    //-----------------------------------------
    public Gacha gacha
    {
        // Set only by SetInformation, so it holds the gacha this cell was last filled with.
        get;
        private set;
    }

    // Use this for initialization
    void Start()
    {
        transform.localScale = Vector3.one;
    }

    public void SetInformation(Gacha g)
    {
        gacha = g;
        // Cost is shown as "×" followed by use_point.
        payIcon.sprite = paySprite[(int)g.pay_type];
        valueText.text = "×" + g.use_point;
        if (g.pay_type == GachaPayType.Ticket)
        {
            // Ticket gachas also show the held count, formatted with commas, in a smaller
            // rich-text size.
            valueText.text += "   <size=24>所持 " + GachaShopDatabase.GetTicketCount(g.mst_ticket_id).ToCommaFormat() + "</size>";
        }

        // Nothing here re-enables the button or restores the colors, so a cell that was grayed out
        // stays gray.
        if (!CheckValue(g))
        {
            payIcon.color = Color.gray;
            valueText.color = Color.gray;
            gachaButton.interactable = false;
        }

        // アセットバンドル取得
        AssetBundleGetter assetBundleGetter = Instantiate<AssetBundleGetter>(this.assetBundleGetter);
        // The series id names the bundle, and OnCompleteGetAssetBundle receives the loaded object.
        assetBundleGetter.Setup(AssetBundleType.gacha, g.mst_summon_series_id.ToString(), OnCompleteGetAssetBundle);
    }

    private void OnCompleteGetAssetBundle(UnityEngine.Object o)
    {
        // A null result leaves the current sprite in place. A non-Sprite object becomes null
        // through the as cast.
        if (o == null) return;
        GetComponent<Image>().sprite = o as Sprite;
    }

    /// <summary>
    /// 使用値が足りているかチェック
    /// </summary>
    /// <param name="g"></param>
    /// <returns>true=足りている</returns>
    private bool CheckValue(Gacha g)
    {
        int value = 0;
        common.Player player = PlayerDatabase.GetPlayerData();
        switch (g.pay_type)
        {
            case GachaPayType.RG:
                // Paid and free RG are added together. For example, 3 paid plus 1 free gives 4, so
                // a cost of 5 fails the check.
                value = player.charge_rg + player.free_rg;
                break;
            case GachaPayType.AdventurePoint:
                value = player.adventure_point;
                break;
            case GachaPayType.Ticket:
                value = GachaShopDatabase.GetTicketCount(g.mst_ticket_id);
                break;
            // Free gachas, and any pay type not listed, count as having 1, so a use_point of 0 or
            // 1 passes.
            case GachaPayType.Free:
            default:
                value = 1;
                break;
        }

        if (g.use_point > value)
        {
            return false;
        }
        return true;
    }
}
