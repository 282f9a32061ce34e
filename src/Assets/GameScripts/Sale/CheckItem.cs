using UnityEngine;
using UnityEngine.UI;

public class CheckItem : MonoBehaviour
{
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text infoText;


    private mst.Goods goods;

    public void SetItemInfo(string name, string info)
    {
        nameText.text = name;
        infoText.text = info;
    }
    public void SetItemInfo(mst.Goods goods)
    {
        this.goods = goods;
        SetItemInfo(goods.name, "銭 " + ((int)goods.sale_price).ToCommaFormat());
    }
    public mst.Goods GetGoods()
    {
        return goods;
    }
}
