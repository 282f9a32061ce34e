/*
 * Reads gacha-shop master data from the local SQLite store through SqliteManager and applies a
 * summon result to the player's tables. Each read method builds a SQL string and runs it with
 * SqliteManager.ExecuteQuery. It then wraps the returned rows in Purchase, Gacha or
 * trn_TicketStack objects. A failed query gives an empty list, a default Gacha or a count of zero.
 * Gacha(response) passes the response's add, update and delete sets for each trn table to
 * TrnManager in a fixed order and stops at the first step that reports failure.
 */
using System.Data;
using System.Collections.Generic;
using trn;
using mst;
using def;

/// <summary>
/// ガチャショップのデータベース操作クラス
/// </summary>
public class GachaShopDatabase
{
    /// <summary>
    /// 設定されている課金アイテムリストを取得する
    /// </summary>
    /// <returns>ガチャショップで購入できる課金アイテムの一覧</returns>
    public static List<Purchase> GetPurchaseList() {

        List<Purchase> list = new List<Purchase>();

        // device_type selects which store's products are listed: 1 when running as an iPhone
        // player, 2 on every other platform, the editor included.
        int device_type = 1;
        if ( UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) {

            device_type = 1;
        } else {

            device_type = 2;
        }

        // Ascending price order puts the cheapest product first in the returned list.
        string sql = string.Format("select * from mst_product where device_type = {0} order by price asc;", device_type);

        DataTable dt;
        // If the query fails the list comes back empty, so callers see the same result as a table
        // with no products for this device.
        if (SqliteManager.ExecuteQuery(sql, out dt)) {

            foreach (DataRow row in dt.Rows) {

                Purchase p = new Purchase(row);
                list.Add(p);
            }
        }
        return list;
    }

    /// <summary>
    /// 設定されているガチャ情報のリストを取得する
    /// </summary>
    /// <returns>ガチャ情報リスト</returns>
    public static List<Gacha> GetSummonSeries() {

        List<Gacha> gachaList = new List<Gacha>();

        // Rows come back with the highest id first, e.g. ids 3, 2, 1.
        string sql = "select * from mst_summon_series order by id desc;";

        DataTable dt;
        if(SqliteManager.ExecuteQuery(sql, out dt)) {

            foreach (DataRow row in dt.Rows) {

                Gacha g = new Gacha(row);

                gachaList.Add(g);
            }
        }

        return gachaList;
    }

    /// <summary>
    /// ガチャ情報を取得する
    /// </summary>
    /// <param name="mst_summon_series_id">ガチャシリーズID</param>
    /// <returns>ガチャ情報</returns>
    public static Gacha GetSummonSeries(int mst_summon_series_id) {

        string sql = "select * from mst_summon_series where id = " + mst_summon_series_id ;

        DataTable dt;
        // Only the first row is used; a failed query or no match returns a Gacha from the
        // parameterless constructor rather than null.
        if (SqliteManager.ExecuteQuery(sql, out dt) && dt.Rows.Count > 0) {

            return new Gacha(dt.Rows[0]);
        }

        return new Gacha();
    }

    /// <summary>
    /// ガチャを実行し、受け取ったデータベース情報から各テーブルを更新する
    /// </summary>
    /// <param name="gds">ガチャ実行結果</param>
    public static bool Gacha(response.response_GachaDoSummon gds) {

        // キャラクター図鑑を更新する
        if (!gds.trn_character_book.InsertDatabase()) {

            // Each step returns false at the first failure; writes already made by earlier steps
            // are not reverted by this method.
            return false;
        }

        // キャラクター倉庫を更新する
        if (!TrnManager.Insert<trn_CharacterStack>(gds.trn_character_stack.add)) {

            return false;
        }

        // キャラクター所持数を増やす
        if (!TrnManager.Insert<trn_PlayerUnit>(gds.trn_player_unit.add)) {

            return false;
        }

        // ガチャ最大数を追加する
        if (!TrnManager.Insert<trn_SummonSeries>(gds.trn_summon_series.add)) {

            // For each table the order is insert, then update, then delete, so rows added by this
            // response exist before its updates and deletes run.
            return false;
        }

        // ガチャ使用数更新
        if (!TrnManager.Update<trn_SummonSeries>(gds.trn_summon_series.update)) {

            return false;
        }

        // ガチャ最大数を削除する
        if (!TrnManager.Delete<trn_SummonSeries>(gds.trn_summon_series.delete)) {

            return false;
        }

        // ガチャチケットストックにガチャチケットID保存
        if (!TrnManager.Insert<trn_TicketStack>(gds.trn_ticket_stack.add)) {

            return false;
        }

        // チケット使用数を更新する
        if (!TrnManager.Update<trn_TicketStack>(gds.trn_ticket_stack.update)) {

            return false;
        }

        // ガチャチケットストック削除
        if (!TrnManager.Delete<trn_TicketStack>(gds.trn_ticket_stack.delete)) {

            return false;
        }

        // 武器倉庫に追加
        if (!TrnManager.Insert<trn.trn_WeaponStack>(gds.trn_weapon_stack.add)) {

            return false;
        }

        // 武器倉庫更新
        if (!TrnManager.Update<trn.trn_WeaponStack>(gds.trn_weapon_stack.update)) {

            return false;
        }

        // 武器倉庫削除
        if (!TrnManager.Delete<trn.trn_WeaponStack>(gds.trn_weapon_stack.delete)) {

            return false;
        }

        // True only when all twelve steps reported success.
        return true;
    }

    /// <summary>
    /// ガチャチケットのストック数を取得する
    /// </summary>
    /// <param name="mst_ticket_id"></param>
    /// <returns></returns>
    public static int GetTicketCount(int mst_ticket_id) {

        int count = 0;

        // Only the first matching row is read, and the stock is paid plus free, e.g. charge_count
        // 2 and free_count 3 give 5. No row or a failed query gives 0.
        string sql = string.Format("select * from trn_ticket_stack where mst_ticket_id = {0};", mst_ticket_id);

        DataTable dt;
        if (SqliteManager.ExecuteQuery(sql, out dt)) {
            if (dt.Rows.Count != 0) {

                trn_TicketStack t = new trn_TicketStack(dt.Rows[0]);

                count = t.charge_count + t.free_count;
            }
        }
        return count;
    }
}
