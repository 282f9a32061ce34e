/*
 * Shows one purchasable set: it keeps the Purchase and writes its set name and price to the two
 * labels.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseCell : MonoBehaviour
{
    #region SerializeField

    [SerializeField, HeaderAttribute("Inspector")]
    private Text titleText;
    [SerializeField]
    private Text priceText;

    #endregion SerializeField

    public Purchase purchase { get; private set; }

    public void SetInformation(Purchase p)
    {
        purchase = p;
        titleText.text = p.set_name;
        // The #,0 format adds group separators and drops decimals, so 12000 shows as 12,000; the
        // separator follows the current culture.
        priceText.text = String.Format("価格：￥{0:#,0}", p.price);
    }
}
