/*
 * Reads and writes the player's rows in the local SQLite database and stores the login ID on the
 * device. The read methods return an empty row, an empty string or an empty list when the query
 * fails or finds nothing, so callers test for emptiness instead of failure. The write methods
 * chain their steps with &&, so they stop at the first step that fails, and they keep the steps
 * that already ran.
 */
using System.Collections.Generic;
using System.Data;
using response;

/// <summary>
/// プレイヤー情報のデータベース操作
/// </summary>
public class PlayerDatabase
{
    /// <summary>
    /// プレイヤー情報 (登録前は空)
    /// </summary>
    public static common.Player GetPlayerData()
    {
        common.Player player = new common.Player();
        DataRow row = GetPlayerInfoData();
        // GetPlayerInfoData gives an empty row both when the query fails and when trn_player has
        // no rows, so an unregistered player gets a Player with its default values.
        if (row.Count > 0)
        {
            player.SetDataRow(row);
        }
        return player;
    }

    /// <summary>
    /// trn_player の行 (登録前は空の行)
    /// </summary>
    public static DataRow GetPlayerInfoData()
    {
        DataTable dt;
        // Only the first row is used. Register clears the table before it inserts, which keeps it
        // to one row.
        if (SqliteManager.ExecuteQuery("select * from trn_player;", out dt) && dt.Rows.Count > 0)
        {
            return dt.Rows[0];
        }
        return new DataRow();
    }

    /// <summary>
    /// 期間限定戦場の開始日時 (開放されていなければ空)
    /// </summary>
    public static string GetTimelimitDungeonStartDatetime()
    {
        // The join keeps only released dungeons whose master type is TIMELIMIT. Sorting by
        // start_datetime descending with limit 1 picks the most recent start, and SQLite sorts
        // that column by its stored text.
        string query = string.Format(@"select trn_dungeon_release.start_datetime from trn_dungeon_release join mst_dungeon
  on trn_dungeon_release.mst_dungeon_id=mst_dungeon.id
  where mst_dungeon.dungeon_type={0} order by trn_dungeon_release.start_datetime desc limit 1;", (int)DungeonDatabase.DUNGEON_TYPE.TIMELIMIT);

        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt) || dt.Rows.Count == 0)
        {
            return string.Empty;
        }
        return dt.Rows[0]["start_datetime"].ToString();
    }

    /// <summary>
    /// 同期するプレイヤーデータのテーブル名
    /// </summary>
    public static List<string> GetTrnTableName()
    {
        List<string> list = new List<string>();
        DataTable dt;
        // In LIKE an unescaped underscore matches any single character, so 'trn_%' would also
        // match a name such as "trnx". The escape makes the underscore literal.
        if (SqliteManager.ExecuteQuery(@"select name from sqlite_master where type='table' and name like 'trn\_%' escape '\' order by name;", out dt))
        {
            foreach (DataRow row in dt.Rows)
            {
                list.Add(row["name"].ToString());
            }
        }
        return list;
    }

    /// <summary>
    /// ログイン時のパーティ・ダンジョン開放情報を反映する
    /// </summary>
    public static bool Login(LoginResult result)
    {
        // If the party upsert fails, the dungeon release changes are not applied.
        return TrnManager.Upsert(result.trn_party)
            && TrnManager.Apply(result.trn_dungeon_release.add, result.trn_dungeon_release.update, result.trn_dungeon_release.delete);
    }

    /// <summary>
    /// 新規登録したプレイヤーのデータを保存する
    /// </summary>
    public static bool Register(PlayerEntryResult result)
    {
        // The login ID goes to PlayerPrefs before any database write, so it stays saved even when
        // the writes below fail.
        SetLoginId(result.login_id);

        // The player table is emptied before the insert so that only the new player's row remains.
        if (!SqliteManager.ExecuteNonQuery("delete from trn_player;") || !result.trn_player.InsertDatabase())
        {
            return false;
        }
        if (!result.trn_character_book.InsertDatabase())
        {
            return false;
        }
        return TrnManager.Upsert(result.trn_party)
            && TrnManager.Apply(result.trn_character_stack.add, result.trn_character_stack.update, result.trn_character_stack.delete)
            && TrnManager.Apply(result.trn_player_unit.add, result.trn_player_unit.update, result.trn_player_unit.delete);
    }

    /// <summary>
    /// 全部隊の強制帰還を反映する
    /// </summary>
    public static bool PartyWait(response_PlayerPartyWait res)
    {
        return TrnManager.Apply(res.trn_party.add, res.trn_party.update, res.trn_party.delete);
    }

    public static void SetLoginId(string login_id)
    {
        Device.LoginId = login_id;
    }
}
