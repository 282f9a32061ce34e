/*
 * Builds the shop's goods lists by joining the shop master to each goods master and to the local
 * purchase counts. It also applies purchase results to the local stacks and looks up training
 * master rows. The four list methods differ only in the GoodsType they pass to GetShopRows and in
 * the class each row is wrapped in.
 */
using System.Collections.Generic;
using System.Data;
using mst;

/// <summary>
/// ボルタック商店のデータベース操作
/// </summary>
public class ShopDatabase
{
    /// <summary>
    /// Each row carries the weapon master columns plus the sale columns that GetShopRows adds.
    /// </summary>
    public static List<Weapon> GetWeaponList()
    {
        List<Weapon> list = new List<Weapon>();
        foreach (DataRow row in GetShopRows(def.GoodsType.Weapon))
        {
            list.Add(new Weapon(row));
        }
        return list;
    }

    public static List<Guard> GetGuardList()
    {
        List<Guard> list = new List<Guard>();
        foreach (DataRow row in GetShopRows(def.GoodsType.Guard))
        {
            list.Add(new Guard(row));
        }
        return list;
    }

    public static List<Accessory> GetAccessoryList()
    {
        List<Accessory> list = new List<Accessory>();
        foreach (DataRow row in GetShopRows(def.GoodsType.Accessory))
        {
            list.Add(new Accessory(row));
        }
        return list;
    }

    public static List<Item> GetItemList()
    {
        List<Item> list = new List<Item>();
        foreach (DataRow row in GetShopRows(def.GoodsType.Item))
        {
            list.Add(new Item(row));
        }
        return list;
    }

    /// <summary>
    /// 商品のマスタに販売情報 (shop_id, price, stock, buy_num, 販売期間) を付けた行
    /// </summary>
    private static List<DataRow> GetShopRows(def.GoodsType type)
    {
        // The lowercased enum name picks the master table and the enum's number filters
        // goods_type. For example, GoodsType.Weapon reads mst_weapon. The left join keeps goods
        // the player never bought, and ifnull gives them buy_num 0. Sorting by sort and then by id
        // gives a stable order when sort values are equal.
        string query = string.Format(@"select mst_{0}.*, mst_boltac_shop.id as shop_id, mst_boltac_shop.price, mst_boltac_shop.stock,
  ifnull(trn_boltac_shop.buy_num, 0) as buy_num, mst_boltac_shop.start_datetime, mst_boltac_shop.end_datetime
  from mst_boltac_shop join mst_{0} on mst_boltac_shop.mst_id = mst_{0}.id
  left join trn_boltac_shop on trn_boltac_shop.mst_boltac_shop_id = mst_boltac_shop.id
  where mst_boltac_shop.goods_type = {1} order by mst_boltac_shop.sort, mst_boltac_shop.id;", type.ToString().ToLower(), (int)type);

        DataTable dt;
        SqliteManager.ExecuteQuery(query, out dt);
        return dt.Rows;
    }

    /// <summary>
    /// 購入結果を反映する
    /// </summary>
    public static bool Buy(response.response_BoltacShopBuy res)
    {
        // The stacks are applied in this order, and the chain stops at the first failure. The shop
        // purchase counts come last, so they are updated only after all four stacks succeed.
        return TrnManager.Apply(res.trn_weapon_stack.add, res.trn_weapon_stack.update, res.trn_weapon_stack.delete)
            && TrnManager.Apply(res.trn_guard_stack.add, res.trn_guard_stack.update, res.trn_guard_stack.delete)
            && TrnManager.Apply(res.trn_accessory_stack.add, res.trn_accessory_stack.update, res.trn_accessory_stack.delete)
            && TrnManager.Apply(res.trn_item_stack.add, res.trn_item_stack.update, res.trn_item_stack.delete)
            && TrnManager.Apply(res.trn_boltac_shop.add, res.trn_boltac_shop.update, res.trn_boltac_shop.delete);
    }

    /// <summary>
    /// 鍛錬値のマスタ
    /// </summary>
    public static mst_Training GetTrainingAfter(int training)
    {
        // Matches on the training column, not on id.
        string query = string.Format("select * from mst_training where training = {0};", training);
        DataTable dt;
        if (SqliteManager.ExecuteQuery(query, out dt) && dt.Rows.Count > 0)
        {
            return new mst_Training(dt.Rows[0]);
        }
        // Null means no master row has this training value, or the query failed.
        return null;
    }
}
