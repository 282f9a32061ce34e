/*
 * A row showing a name and an info line. The Goods overload also keeps the goods for GetGoods, and
 * shows its sale price cast to int with comma grouping.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckItem : MonoBehaviour
{
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text infoText;


    private Goods goods;

    public void SetItemInfo(string name, string info)
    {
        nameText.text = name;
        infoText.text = info;
    }
    public void SetItemInfo(Goods goods)
    {
        this.goods = goods;
        SetItemInfo(goods.name, "銭 " + ((int)goods.sale_price).ToCommaFormat());
    }
    public Goods GetGoods()
    {
        return goods;
    }
}
