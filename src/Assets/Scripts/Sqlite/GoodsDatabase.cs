/*
 * Reads and writes the player's storage of weapons, guards, accessories and items in the local
 * SQLite store via SqliteManager. Most queries are built with string.Format, using the lower-cased
 * GoodsType or a caller-supplied key as the table stem {0}, so that trn_{0}_stack joins mst_{0} on
 * mst_{0}_id. Result rows go to the Weapon, Guard, Accessory or Item constructor matching the
 * requested type. Read methods return 0, null or an empty collection when the query fails or finds
 * nothing. Write methods return the bool from SqliteManager.ExecuteNonQuery.
 */
using System;
using System.Data;
using System.Collections.Generic;

/// <summary>
/// アイテムや装備に関する情報を操作する
/// </summary>
public class GoodsDatabase {

    /// <summary>
    /// プレイヤーの倉庫に格納されているアイテムの数を取得
    /// </summary>
    /// <returns>アイテム数</returns>
    public static int GetStorageCount() {

        // Storage use is the row count of the three equipment stacks plus only those item stacks
        // whose count is above zero, e.g. 10 weapons, 4 guards, 2 accessories and 3 non-empty item
        // stacks give 19.
        string sql =
@"
select (select count(*) from trn_weapon_stack)
 + (select count(*) from trn_guard_stack)
 + (select count(*) from trn_accessory_stack)
 + (select count(*) from trn_item_stack where count>0) as count";

        DataTable dt;
        // A failed query counts as an empty storage.
        if (!SqliteManager.ExecuteQuery(sql, out dt)) {

            return 0;
        }

        // A select of aggregate subqueries with no from clause always yields exactly one row, so
        // Rows[0] is read without a count check.
        return int.Parse(dt.Rows[0]["count"].ToString());
    }

    #region ストレージ情報

    /// <summary>
    /// 倉庫アイテム情報を装備一覧で使用する情報に整形する
    /// </summary>
    /// <param name="type">倉庫アイテム種類</param>
    /// <returns>装備一覧で使用するアイテム情報</returns>
    public static List<Goods> GetGoodsStacks(def.GoodsType type, bool isContainsEquipment = false) {

        string sql = String.Empty;
        // Equipment lists only stacks not worn by a character (trn_character_stack_id = 0) unless
        // isContainsEquipment is true, which makes the where clause end in "or 1" and returns
        // every stack; items ignore the flag and skip stacks whose count is 0.
        if (type != def.GoodsType.Item) {

            // The lower-cased enum name is the table stem, e.g. Weapon gives trn_weapon_stack
            // joined to mst_weapon.
            if (type == def.GoodsType.Weapon) {

                //
                // 武器
                //
                sql = string.Format(
@"
select trn_{0}_stack.*, mst_{0}.name, mst_{0}.rare, mst_{0}.sale_price, mst_{0}.max_power, mst_{0}.attack_count, mst_{0}.hit, mst_{0}.asset_bundle_id, mst_{0}.category
from trn_{0}_stack join mst_{0}
on trn_{0}_stack.mst_{0}_id = mst_{0}.id
where trn_{0}_stack.trn_character_stack_id = 0 or {1};", type.ToString().ToLower(), isContainsEquipment ? 1 : 0
                );

            } else if (type == def.GoodsType.Guard) {

                //
                // 防具
                //
                sql = string.Format(
@"
select trn_{0}_stack.*, mst_{0}.name, mst_{0}.rare, mst_{0}.sale_price, mst_{0}.physical_defense, mst_{0}.magic_defense, mst_{0}.evasion_rate, mst_{0}.type, mst_{0}.asset_bundle_id, mst_{0}.type
from trn_{0}_stack join mst_{0}
on trn_{0}_stack.mst_{0}_id = mst_{0}.id
where trn_{0}_stack.trn_character_stack_id = 0 or {1};", type.ToString().ToLower(), isContainsEquipment ? 1 : 0
                );

            } else if (type == def.GoodsType.Accessory) {

                //
                // アクセサリー
                //
                sql = string.Format(
@"
select trn_{0}_stack.*, mst_{0}.name, mst_{0}.rare, mst_{0}.sale_price, mst_{0}.physical_defense, mst_{0}.magic_defense, mst_{0}.evasion_rate, mst_{0}.asset_bundle_id
from trn_{0}_stack join mst_{0}
on trn_{0}_stack.mst_{0}_id = mst_{0}.id
where trn_{0}_stack.trn_character_stack_id = 0 or {1};", type.ToString().ToLower(), isContainsEquipment ? 1 : 0
                );
            }

        } else {

            //
            // アイテム
            //
            sql = string.Format(
@"
select trn_{0}_stack.*, mst_{0}.name, mst_{0}.sale_price, mst_{0}.asset_bundle_id
from trn_{0}_stack join mst_{0}
on trn_{0}_stack.mst_{0}_id = mst_{0}.id where count != 0;", type.ToString().ToLower()
            );
        }

        List<Goods> ls = new List<Goods>();

        DataTable dt;
        // A failed query leaves the list empty.
        if (SqliteManager.ExecuteQuery(sql, out dt)) {
            foreach (DataRow row in dt.Rows) {

                // The same type that chose the query chooses the constructor, so each row carries
                // the columns that class is given above.
                switch (type) {
                case def.GoodsType.Weapon:

                    Weapon w = new Weapon(row);
                    ls.Add(w);
                    break;

                case def.GoodsType.Guard:

                    Guard g = new Guard(row);
                    ls.Add(g);
                    break;

                case def.GoodsType.Accessory:

                    Accessory a = new Accessory(row);
                    ls.Add(a);
                    break;
                case def.GoodsType.Item:

                    Item it = new Item(row);
                    ls.Add(it);
                    break;
                }
            }
        }
        return ls;
    }

    /// <summary>
    /// 装備情報を取得する
    /// </summary>
    /// <param name="id">装備ID</param>
    /// <param name="type">装備種類</param>
    /// <returns>装備情報</returns>
    public static Equipment GetEquipment(long id, def.GoodsType type) {

        // id is the stack row id, not the master id; one joined row of master and stack columns is
        // expected.
        string sql = string.Format(
@"
select mst_{0}.*, trn_{0}_stack.*
from trn_{0}_stack join mst_{0}
on trn_{0}_stack.mst_{0}_id = mst_{0}.id
where trn_{0}_stack.id = {1};", type.ToString().ToLower(), id
        );

        DataTable dt;
        if (!SqliteManager.ExecuteQuery(sql, out dt)) {
            return null;
        }

        if (dt.Rows.Count < 1) {
            return null;
        }

        // Item falls through to null, as do a failed query and a missing row.
        switch (type) {
        case def.GoodsType.Weapon:
            return new Weapon(dt.Rows[0]);
        case def.GoodsType.Guard:
            return new Guard(dt.Rows[0]);
        case def.GoodsType.Accessory:
            return new Accessory(dt.Rows[0]);
        }
        return null;
    }

    /// <summary>
    /// 倉庫アイテム情報を装備一覧で使用する情報に整形する
    /// </summary>
    /// <param name="type">装備アイテム種類</param>
    /// <returns>装備一覧で使用するアイテム情報</returns>
    public static List<Equipment> GetEquipmentStacks(def.EquipmentType type) {

        string key = type.ToString();

        // The five body-part types all map to the guard tables and are filtered by mst_guard.type
        // equal to the enum's integer value; any other EquipmentType uses its own name as the
        // table stem with no filter, e.g. Weapon reads trn_weapon_stack.
        if (
            type == def.EquipmentType.Head || type == def.EquipmentType.Arm || type == def.EquipmentType.Body ||
            type == def.EquipmentType.Leg || type == def.EquipmentType.Foot) {

            key = "Guard";
        }

        string sql;
        if (key == "Guard") {
            sql = string.Format(
@"
select trn_{0}_stack.*, mst_{0}.name, mst_{0}.rare, mst_{0}.sale_price
from trn_{0}_stack join mst_{0}
on trn_{0}_stack.mst_{0}_id = mst_{0}.id
where mst_guard.type={1};",
                key.ToLower(), (int)type
            );
        } else {
            sql = string.Format(
@"
select trn_{0}_stack.*, mst_{0}.name, mst_{0}.rare, mst_{0}.sale_price
from trn_{0}_stack join mst_{0}
on trn_{0}_stack.mst_{0}_id = mst_{0}.id;", key.ToLower()
            );
        }

        List<Equipment> ls = new List<Equipment>();

        DataTable dt;
        if (SqliteManager.ExecuteQuery(sql, out dt)) {
            foreach (DataRow row in dt.Rows) {

                // The switch compares the key before lower-casing, so only the names Weapon, Guard
                // and Accessory produce entries; rows for any other key are read but not added.
                switch (key) {
                case "Weapon": {
                        Weapon w = new Weapon(row);
                        ls.Add(w);
                        break;
                    }
                case "Guard": {
                        Guard g = new Guard(row);
                        ls.Add(g);
                        break;
                    }
                case "Accessory": {
                        Accessory a = new Accessory(row);
                        ls.Add(a);
                        break;
                    }
                }
            }
        }
        return ls;
    }

    /// <summary>
    /// 倉庫から不要となったアイテムを削除
    /// </summary>
    /// <param name="rbss">倉庫削除アイテム情報</param>
    /// <returns>削除成否</returns>
    public static bool Delete(response.response_BoltacShopSell rbss) {

        // Builds one script holding up to four delete statements, one for each stack table whose
        // delete array is non-null, with its ids joined by or, e.g. ids 5 and 9 give "delete from
        // trn_weapon_stack where id = 5 or id = 9;" and a newline.
        string sql = string.Empty;
        if (rbss.trn_weapon_stack.delete != null) {

            for (int i = 0; i < rbss.trn_weapon_stack.delete.Length; i++) {

                // The first id opens the statement and the last closes it with a semicolon; a
                // single id does both, and an empty array adds nothing.
                if (i == 0) {

                    sql += "delete from trn_weapon_stack where ";
                }

                if (i == rbss.trn_weapon_stack.delete.Length - 1) {

                    sql += "id = " + rbss.trn_weapon_stack.delete[i].ID + ";\n";

                } else {

                    sql += "id = " + rbss.trn_weapon_stack.delete[i].ID + " or ";
                }
            }
        }

        if (rbss.trn_guard_stack.delete != null) {

            for (int i = 0; i < rbss.trn_guard_stack.delete.Length; i++) {
                if (i == 0) {

                    sql += "delete from trn_guard_stack where ";
                }

                if (i == rbss.trn_guard_stack.delete.Length - 1) {

                    sql += "id = " + rbss.trn_guard_stack.delete[i].ID + ";\n";

                } else {

                    sql += "id = " + rbss.trn_guard_stack.delete[i].ID + " or ";
                }
            }
        }

        if (rbss.trn_accessory_stack.delete != null) {

            for (int i = 0; i < rbss.trn_accessory_stack.delete.Length; i++) {
                if (i == 0) {

                    sql += "delete from trn_accessory_stack where ";
                }

                if (i == rbss.trn_accessory_stack.delete.Length - 1) {

                    sql += "id = " + rbss.trn_accessory_stack.delete[i].ID + ";\n";

                } else {

                    sql += "id = " + rbss.trn_accessory_stack.delete[i].ID + " or ";
                }
            }
        }

        if (rbss.trn_item_stack.delete != null) {

            for (int i = 0; i < rbss.trn_item_stack.delete.Length; i++) {
                if (i == 0) {

                    sql += "delete from trn_item_stack where ";
                }

                if (i == rbss.trn_item_stack.delete.Length - 1) {

                    sql += "id = " + rbss.trn_item_stack.delete[i].ID + ";\n";

                } else {

                    sql += "id = " + rbss.trn_item_stack.delete[i].ID + " or ";
                }
            }
        }

        // The whole script is logged, then run in a single ExecuteNonQuery call whose result is
        // returned.
        UnityEngine.Debug.Log(sql);

        return SqliteManager.ExecuteNonQuery(sql);
    }

    /// <summary>
    /// key is used as given for the table stem, while the enum-based methods lower-case theirs, and
    /// it also picks the row class in the switch below; only unequipped stacks are listed.
    /// </summary>
    public static List<Goods> GetChangeEquipmentList<T>(string key, int type) {

        SqliteManager.Initialize();

        string sqlType = string.Empty;
        // A positive type adds a filter on the master type column, e.g. type 2 appends " and
        // w.type = 2"; zero or negative lists every unequipped stack of the table.
        if (type > 0)
        {
            sqlType = " and w.type = " + type;
        }

        List<Goods> ret = new List<Goods>();

        // The stack id is aliased equip_id so it stays apart from w.*, whose id column is the
        // master id.
        string sql = string.Format(
@"select ws.id as equip_id, ws.mst_{0}_id, ws.isLock, w.* from trn_{0}_stack ws 
Inner join mst_{0} w on ws.mst_{0}_id = w.id
where ws.trn_character_stack_id = 0{1}
; ", key, sqlType
        );

        DataTable dt;
        if (SqliteManager.ExecuteQuery(sql, out dt)) {

            switch (key) {
            case "Weapon":

                foreach (DataRow row in dt.Rows) {

                    Weapon w = new Weapon(row);

                    // shop_id receives the stack id; if equip_id does not parse, TryParse sets it
                    // to 0.
                    long.TryParse(row["equip_id"].ToString(), out w.shop_id);

                    ret.Add(w);
                }

                break;

            case "Guard":

                foreach (DataRow row in dt.Rows) {

                    Guard w = new Guard(row);

                    long.TryParse(row["equip_id"].ToString(), out w.shop_id);

                    ret.Add(w);
                }

                break;

            case "Accessory":

                foreach (DataRow row in dt.Rows) {

                    Accessory w = new Accessory(row);

                    long.TryParse(row["equip_id"].ToString(), out w.shop_id);

                    ret.Add(w);
                }

                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// 装備名取得
    /// </summary>
    /// <param name="key"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public static DataRow GetGoodsName(string key, long id) {

        // An id of 0 returns null without touching the database.
        if (id == 0) {

            return null;
        }

        SqliteManager.Initialize();

        // Only name and rare are selected; the first matching row is returned as a raw DataRow, or
        // null when nothing matches or the query fails.
        string sql = string.Format(
@"select w.name, w.rare from trn_{0}_stack ws 
Inner join mst_{0} w on ws.mst_{0}_id = w.id
where ws.id = {1};", key, id);

        DataTable dt;
        DataRow row = null;
        if (SqliteManager.ExecuteQuery(sql, out dt)) {
            if (dt.Rows.Count > 0) {
                row = dt.Rows[0];
            }
        }

        return row;
    }

    /// <summary>
    /// エンチャントリスト
    /// </summary>
    /// <param name="mst_enchant_ids"></param>
    /// <returns></returns>
    public static Dictionary<int, mst.mst_Enchant> GetEnchants(int[] mst_enchant_ids) {

        Dictionary<int, mst.mst_Enchant> list = new Dictionary<int, mst.mst_Enchant>();

        // Builds one query matching any of the given ids, e.g. {3, 7} gives "select * from
        // mst_enchant where id = 3 or id = 7;".
        string strSql = "select * from mst_enchant where ";
        for (int i = 0; i < mst_enchant_ids.Length; i++) {

            strSql += "id = " + mst_enchant_ids[i];

            if (i < mst_enchant_ids.Length - 1) {
                strSql += " or ";
            }
        }
        strSql += ";";

        DataTable dt;
        if (SqliteManager.ExecuteQuery(strSql, out dt) == false) {

            return list;
        }

        if (dt.Rows.Count == 0) {

            return list;
        }

        for (int i = 0; i < dt.Rows.Count; i++) {

            int enchantId = int.Parse(dt.Rows[i]["id"].ToString());

            // Repeated ids in the result are skipped so Dictionary.Add never meets a key twice;
            // the first row for an id is kept.
            if (list.ContainsKey(enchantId)) {
                continue;
            }

            list.Add(enchantId, new mst.mst_Enchant(dt.Rows[i]));
        }

        return list;
    }

    public static Goods GetMstGoodsStatus(int mst_id, def.GoodsType type) {

        // Unlike the stack queries, this reads only the master table, keyed by master id, picked
        // by type.
        string table = string.Empty;

        switch (type) {
        case def.GoodsType.Weapon:
            table = "mst_weapon";
            break;
        case def.GoodsType.Guard:
            table = "mst_guard";
            break;
        case def.GoodsType.Accessory:
            table = "mst_accessory";
            break;
        case def.GoodsType.Item:
            table = "mst_item";
            break;
        }

        string sql = string.Format("select * from {0} where id = {1};", table, mst_id);

        DataTable dt;
        // Stays null when the query fails or the id is not in the table.
        Goods goods = null;
        if (SqliteManager.ExecuteQuery(sql, out dt)) {
            if (dt.Rows.Count > 0) {

                DataRow row = dt.Rows[0];
                switch (type) {
                case def.GoodsType.Weapon:
                    goods = new Weapon(row);
                    break;
                case def.GoodsType.Guard:

                    goods = new Guard(row);
                    break;
                case def.GoodsType.Accessory:
                    goods = new Accessory(row);
                    break;

                case def.GoodsType.Item:

                    goods = new Item(row);
                    break;
                }
            }
        }
        return goods;
    }

    /// <summary>
    /// アイテムの数を取得する
    /// </summary>
    /// <param name="mst_item_id">アイテムID</param>
    /// <returns></returns>
    public static int getItemCount(int mst_item_id) {

        SqliteManager.Initialize();

        // Reads the count column of the first stack row for this master item; no row or a failed
        // query gives 0.
        string sql = string.Format("select count from trn_item_stack where mst_item_id = {0};", mst_item_id);

        DataTable dt;
        int count = 0;
        if (SqliteManager.ExecuteQuery(sql, out dt)) {
            if (dt.Rows.Count > 0) {

                count = int.Parse(dt.Rows[0]["count"].ToString());
            }
        }
        return count;
    }

    /// <summary>
    /// アイテムの情報を取得する
    /// </summary>
    /// <param name="trn_item_id"></param>
    /// <returns></returns>
    public static Item GetItem(long trn_item_id) {

        // trn_item_id is the stack id; the stack row is joined with its master item row.
        string sql = string.Format(@"select * from trn_item_stack join mst_item on trn_item_stack.mst_item_id=mst_item.id
  where trn_item_stack.id={0};", trn_item_id);

        DataTable dt;
        if (!SqliteManager.ExecuteQuery(sql, out dt)) {
            return null;
        }

        if (dt.Rows.Count == 0) {
            return null;
        }

        return new Item(dt.Rows[0]);
    }

    public static Goods GetEquipmentStatus(long id, def.GoodsType type) {

        // Extra master columns depend on the type and fill placeholder {2} in the column list,
        // e.g. Guard adds both defenses, evasion rate and type.
        string addColumn = string.Empty;
        switch (type) {
        case def.GoodsType.Weapon:
            addColumn = ", mst_weapon.min_power, mst_weapon.max_power, mst_weapon.attack_count, mst_weapon.hit, mst_weapon.category";
            break;
        case def.GoodsType.Guard:
            addColumn = ", mst_guard.physical_defense, mst_guard.magic_defense, mst_guard.evasion_rate, mst_guard.type";
            break;
        case def.GoodsType.Accessory:
            addColumn = ", mst_accessory.physical_defense, mst_accessory.magic_defense, mst_accessory.evasion_rate";
            break;
        }

        string sql = string.Format(
@"
select trn_{0}_stack.id, trn_{0}_stack.mst_{0}_id, trn_{0}_stack.training_value, trn_{0}_stack.training_count, 
trn_{0}_stack.mst_enchant_id_1, trn_{0}_stack.mst_enchant_id_2, trn_{0}_stack.mst_enchant_id_3,
trn_{0}_stack.mst_enchant_id_4, trn_{0}_stack.mst_enchant_id_5, trn_{0}_stack.mst_enchant_id_6,
mst_{0}.name, mst_{0}.rare, mst_{0}.description, mst_{0}.sale_price {2}, trn_{0}_stack.isLock
from trn_{0}_stack join mst_{0}
on trn_{0}_stack.mst_{0}_id = mst_{0}.id
where trn_{0}_stack.id = {1};",
           type.ToString().ToLower(), id, addColumn
        );

        DataTable dt;
        if (!SqliteManager.ExecuteQuery(sql, out dt)) {
            return null;
        }

        // A missing stack row returns null, as does a failed query.
        if (dt.Rows.Count < 1) {
            return null;
        }

        switch (type) {
        case def.GoodsType.Weapon:
            return new Weapon(dt.Rows[0]);
        case def.GoodsType.Guard:
            return new Guard(dt.Rows[0]);
        case def.GoodsType.Accessory:
            return new Accessory(dt.Rows[0]);
        default:
            return new Accessory(dt.Rows[0]);
        }
    }

    public static bool UpdateLockFlag(long trn_id, bool bLock, def.GoodsType type) {

        // The flag is stored as 1 or 0 in isLock.
        int bLockInt = 0;
        if (bLock) { bLockInt = 1; }

        // Only isLock changes; the row is picked by stack id in the table named by the lower-cased
        // type, e.g. Guard updates trn_guard_stack.
        string sql = string.Format(
@"update trn_{0}_stack set
isLock = {1}
where id = {2}",
            type.ToString().ToLower(), bLockInt, trn_id
      );

        return SqliteManager.ExecuteNonQuery(sql);
    }

    /// <summary>
    /// 武器アイテムの所有ロックを除くデータベースの更新
    /// </summary>
    /// <param name="w"></param>
    public static bool UpdateWeaponDatabaseNoLock(trn.trn_WeaponStack w) {

        // Rewrites every listed column of the stack row, including the wearing character in
        // trn_character_stack_id, and leaves isLock unchanged; argument {0} is the row id used in
        // the where clause.
        string sql = string.Format(
@"update trn_weapon_stack set
mst_weapon_id = {1}, training_value = {2}, max_training_value = {3}, training_count = {4},
mst_enchant_id_1 = {5}, mst_enchant_id_2 = {6}, mst_enchant_id_3 = {7}, mst_enchant_id_4 = {8}, mst_enchant_id_5 = {9},
mst_enchant_id_6 = {10}, trn_character_stack_id = {11}
where id = {0};",
           w.ID, w.mst_weapon_id, w.training_value, w.max_training_value, w.training_count,
           w.mst_enchant_id_1, w.mst_enchant_id_2, w.mst_enchant_id_3, w.mst_enchant_id_4, w.mst_enchant_id_5,
           w.mst_enchant_id_6, w.Trn_character_stack_id
       );

        return SqliteManager.ExecuteNonQuery(sql);
    }

    /// <summary>
    /// 防具アイテムの所有ロックを除くデータベースの更新
    /// </summary>
    /// <param name="g"></param>
    public static bool UpdateGuardDatabaseNoLock(trn.trn_GuardStack g) {

        // Same column set as the weapon update, applied to trn_guard_stack with the guard master
        // id.
        string sql = string.Format(
@"update trn_guard_stack set
mst_guard_id = {1}, training_value = {2}, max_training_value = {3}, training_count = {4},
mst_enchant_id_1 = {5}, mst_enchant_id_2 = {6}, mst_enchant_id_3 = {7}, mst_enchant_id_4 = {8}, mst_enchant_id_5 = {9},
mst_enchant_id_6 = {10}, trn_character_stack_id = {11}
where id = {0};",
            g.ID, g.mst_guard_id, g.training_value, g.max_training_value, g.training_count,
            g.mst_enchant_id_1, g.mst_enchant_id_2, g.mst_enchant_id_3, g.mst_enchant_id_4, g.mst_enchant_id_5,
            g.mst_enchant_id_6, g.Trn_character_stack_id
        );

        return SqliteManager.ExecuteNonQuery(sql);
    }

    /// <summary>
    /// アクセサリーアイテムの所有ロックを除くデータベースの更新
    /// </summary>
    /// <param name="a"></param>
    public static bool UpdateAccessoryDatabaseNoLock(trn.trn_AccessoryStack a) {

        // Accessories have no max_training_value column here, so from training_count onward the
        // argument indexes sit one lower than in the weapon and guard updates.
        string sql = string.Format(
@"update trn_accessory_stack set
mst_accessory_id = {1}, training_value = {2}, training_count = {3}, mst_enchant_id_1 = {4},
mst_enchant_id_2 = {5}, mst_enchant_id_3 = {6}, mst_enchant_id_4 = {7}, mst_enchant_id_5 = {8}, mst_enchant_id_6 = {9},
trn_character_stack_id = {10}
where id = {0};",
            a.ID, a.mst_accessory_id, a.training_value, a.training_count, a.mst_enchant_id_1,
            a.mst_enchant_id_2, a.mst_enchant_id_3, a.mst_enchant_id_4, a.mst_enchant_id_5, a.mst_enchant_id_6,
            a.Trn_character_stack_id
        );

        return SqliteManager.ExecuteNonQuery(sql);
    }

    #endregion
}
