/*
 * Reads and writes the game's local SQLite data through SqliteManager, using SQL strings built by
 * formatting or concatenation. It loads dungeon master rows, released-dungeon and portable-item
 * lists. It also manages the locally stored dungeon logs: a local_dungeon_logs row plus its
 * local_dungeon_log_details and local_dungeon_log_tx4 rows, all keyed by the log id. Readable log
 * text comes from template rows in mst_dungeon_log_text. Each template's five TAGS placeholders
 * are filled from a row's GetS() values, and the joined lines go through RichTextChanger.Change.
 * After a dungeon start, finish or give-up, the server response is written back through the trn
 * and reward helpers, and old or current logs are deleted across all three log tables.
 */
using common;
using def;
using local;
using mst;
using response;
using System;
using System.Data;
using System.Collections.Generic;
using trn;
using UnityEngine;
using util;

/// <summary>
/// Every member is static. The only state kept between calls is the lazily filled replaceDict and
/// the fixed TAGS array.
/// </summary>
public class DungeonDatabase
{
    // mst_dungeon.dungeon_type (0=通常、1～3=特殊)
    public enum DUNGEON_TYPE
    {
        /// <summary>
        /// Only value 2 is named. getDungeonReleaseSeriesList compares its loop counter against it
        /// to decide whether to skip the time-limited type.
        /// </summary>
        TIMELIMIT = 2,
    }

    /// <summary>
    /// Maps mst_dungeon_log_text id to its row. It stays null until the first ReplaceLog call and
    /// is never rebuilt afterwards, so later table changes are not seen.
    /// </summary>
    private static Dictionary<int, mst_DungeonLogText> replaceDict;

    //############
    // mst_dungeon
    //############
    public static List<Dungeon> GetDungeonSeries(DungeonSeriesType type)
    {
        // The id and name columns are aliased to series_id and series_name, the same aliases the
        // release-series queries use, so all of them feed the same Dungeon(row) constructor.
        string query = string.Format("select id as series_id, name as series_name from mst_dungeon_series where type = {0} order by series_id ASC;", (int)type);
        DataTable dt;

        if (SqliteManager.ExecuteQuery(query, out dt))
        {
            List<Dungeon> dungeonList = new List<Dungeon>();
            foreach (DataRow row in dt.Rows)
            {
                Dungeon dungeon = new Dungeon(row);
                dungeonList.Add(dungeon);
            }
            return dungeonList;
        }
        // Null means the query itself failed. A type with no series gives an empty list instead,
        // so callers must tell the two cases apart.
        return null;
    }

    public static List<Dungeon> GetDungeons(int series_id)
    {
        // There is no ORDER BY, so dungeons come back in whatever order SQLite returns them.
        string query = string.Format("select * from mst_dungeon where series_id = {0};", series_id);
        DataTable dt;

        if (SqliteManager.ExecuteQuery(query, out dt))
        {
            List<Dungeon> dungeonList = new List<Dungeon>();
            foreach (DataRow row in dt.Rows)
            {
                Dungeon dungeon = new Dungeon(row);
                dungeonList.Add(dungeon);
            }
            return dungeonList;
        }
        return null;
    }

    //############
    // local_dungeon_logs
    //############
    public static int GetDungeonLogCount(long trn_party_id)
    {
        SqliteManager.Initialize();

        // COUNT(*) always yields exactly one row. Its column name is the literal text "COUNT(*)",
        // which is why the indexer below uses that string.
        string query = string.Format("SELECT COUNT(*) FROM local_dungeon_logs where trn_party_id = {0};", trn_party_id);
        DataTable dt;
        SqliteManager.ExecuteQuery(query, out dt);

        DataRow row = dt.Rows[0];
        return int.Parse(row["COUNT(*)"].ToString());
    }

    public static local_dungeon_logs Get_local_dungeon_logs(long trn_party_id, int order = 0)
    {
        // The SQLite form "limit offset, count" turns order into an offset from the newest log by
        // id. For example, 0 gives the newest, 1 the one before it, and 2 skips the two newest and
        // returns the third.
        string query = string.Format("select * from local_dungeon_logs where trn_party_id={0} order by id desc limit {1}, 1;", trn_party_id, order);
        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return null;
        }

        //該当するデータが見つからなかった
        if (dt.Rows.Count == 0)
        {
            return null;
        }

        return new local_dungeon_logs(dt.Rows[0]);
    }


    //################
    // local_dungeon_log_details
    //################
    public static local_dungeon_log_details[] Get_local_dungeon_log_details(int local_dungeon_log_id)
    {
        SqliteManager.Initialize();

        // Only detail rows with logNo above zero are returned, in ascending logNo order.
        string query = string.Format("SELECT * FROM local_dungeon_log_details where local_dungeon_log_id = {0} AND logNo > 0 ORDER BY logNo ASC;",
        local_dungeon_log_id);
        DataTable dt;
        SqliteManager.ExecuteQuery(query, out dt);

        int i = 0;
        // The array is sized to the row count, so a log with no matching rows yields a zero-length
        // array rather than null.
        local_dungeon_log_details[] array = new local_dungeon_log_details[dt.Rows.Count];
        foreach (DataRow row in dt.Rows)
        {
            array[i++] = new local_dungeon_log_details(row);
        }
        return array;
    }

    /// <summary>
    /// The out values are reset first, so a false return leaves 0 and empty strings. The inner join
    /// means the newest log that has a matching mst_dungeon row is the one reported.
    /// </summary>
    public static bool GetLastDungeonInfo(long trn_party_id, out int mst_dungeon_id, out string dungeon_name, out string result_rank)
    {
        mst_dungeon_id = 0;
        dungeon_name = string.Empty;
        result_rank = string.Empty;

        string query = string.Format("select mst_dungeon.id, mst_dungeon.name, local_dungeon_logs.result_rank\r\n" +
        "  from local_dungeon_logs join mst_dungeon\r\n" +
        "  on local_dungeon_logs.mst_dungeon_id=mst_dungeon.id\n" +
        "  where local_dungeon_logs.trn_party_id={0} order by local_dungeon_logs.id desc limit 1;",
        trn_party_id);


        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return false;
        }

        //該当するデータが見つからなかった
        if (dt.Rows.Count == 0)
        {
            return false;
        }

        mst_dungeon_id = int.Parse(dt.Rows[0]["id"].ToString());
        dungeon_name = dt.Rows[0]["name"].ToString();
        result_rank = dt.Rows[0]["result_rank"].ToString();

        return true;
    }

    //#################
    // local_dungeon_tx4
    //#################
    public static string GetLogDetail(int local_dungeon_log_id, int logNo, int fontSize)
    {
        string ret = string.Empty;

        // The joined row carries both the tx4 values and the template text, so the same DataRow
        // builds both objects below. There is no ORDER BY, so lines appear in SQLite's return
        // order.
        string query = string.Format("\n" + @"select * from  local_dungeon_log_tx4
inner join mst_dungeon_log_text on local_dungeon_log_tx4.mst_dungeon_log_text_id = mst_dungeon_log_text.id
where local_dungeon_log_id = " + local_dungeon_log_id + " and logNo = " + logNo);

        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            // On failure a Japanese message is returned instead of null, so the caller always
            // receives displayable text.
            return "ログの読み込みに失敗しました";
        }

        foreach (DataRow row in dt.Rows)
        {
            local_dungeon_log_tx4 local_log_tx4 = new local_dungeon_log_tx4(row);
            mst_DungeonLogText mst_text = new mst_DungeonLogText(row);
            string line = mst_text.log_text;
            // Tag i is replaced by GetS()[i]. GetS() must therefore have at least five entries.
            // For example, template "##REPLACE_STRING_1## hits" with GetS()[0] = "Slime" becomes
            // "Slime hits".
            for (int i = 0; i < TAGS.Length; i++)
            {
                line = line.Replace(TAGS[i], local_log_tx4.GetS()[i]);
            }
            ret += line + Environment.NewLine;
        }

        // Lines are separated with Environment.NewLine and styled at the caller's fontSize.
        // ReplaceLog instead uses "\n" and size 0.
        return RichTextChanger.Change(ret, false, fontSize);
    }

    /// <summary>
    /// The position of each tag is its index into GetS(), and the same mapping is used by every
    /// substitution loop in the class.
    /// </summary>
    private static string[] TAGS = new string[]{"##REPLACE_STRING_1##", "##REPLACE_STRING_2##", "##REPLACE_STRING_3##", "##REPLACE_STRING_4##", "##REPLACE_STRING_5##"};

    public static int GetBattleLogTotalPageCount(int local_dungeon_log_id, int logNo)
    {
        // Counts the tx4 rows with text id 100042 or 100045 for one log entry. GetBattleLogDetail
        // starts a page at each such row, so this count is its number of pages. Returns 0 if the
        // query fails.
        string query = string.Format("select count(*) as count from local_dungeon_log_tx4 where local_dungeon_log_id = " + local_dungeon_log_id + " and logNo = " + logNo + " and mst_dungeon_log_text_id in (100042, 100045);");

        DataTable dt;
        if(!SqliteManager.ExecuteQuery(query, out dt))
        {
            return 0;
        }

        return int.Parse(dt.Rows[0]["count"].ToString());
    }

    public static string GetBattleLogDetail(int local_dungeon_log_id, int logNo, int page, int fontSize)
    {
        //バトルログを表示しているテーブルのid(tx4_no)をリストに格納する
        List<int> tx4_no_list = new List<int>();
        // Gathers the tx4_no of every page-start row in ascending order. Entry k-1 is where page k
        // begins.
        string query = string.Format("\nselect tx4_no from local_dungeon_log_tx4 as ldlt where local_dungeon_log_id = " + local_dungeon_log_id + " and logNo = " + logNo + " and mst_dungeon_log_text_id in (100042, 100045) order by tx4_no ASC");

        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return "データ読み込みに失敗しました";
        }
        foreach (DataRow row in dt.Rows)
        {
            tx4_no_list.Add(int.Parse(row["tx4_no"].ToString()));
        }

        // page is 1-based and must lie between 1 and the page count. For example, with starts [5,
        // 12, 20], page 1 takes tx4_no < 12 (including rows before 5), page 2 takes 12 to 19, and
        // page 3 takes 20 onward.
        if (page == 1)
        {
            // With a single page start, page 1 is also the last page, so every row of the log
            // entry is shown.
            if (tx4_no_list.Count == 1)
            {
                query = string.Format("\nselect * from local_dungeon_log_tx4 as ldlt inner join mst_dungeon_log_text as mdlt\n" +
                " on ldlt.mst_dungeon_log_text_id = mdlt.id\n" +
                " where local_dungeon_log_id = " + local_dungeon_log_id + " and logNo = " + logNo + " order by tx4_no ASC");
            }
            else
            {
                query = string.Format("\nselect * from local_dungeon_log_tx4 as ldlt inner join mst_dungeon_log_text as mdlt\n" +
                " on ldlt.mst_dungeon_log_text_id = mdlt.id\n" +
                " where local_dungeon_log_id = " + local_dungeon_log_id + " and logNo = " + logNo + " and tx4_no < " + tx4_no_list[page] + " order by tx4_no ASC");
            }
        }
        else if (page == tx4_no_list.Count)
        {
            // The last page has no upper bound. It runs from its own start to the end of the
            // entry.
            query = string.Format("\nselect * from local_dungeon_log_tx4 as ldlt inner join mst_dungeon_log_text as mdlt\n" +
            " on ldlt.mst_dungeon_log_text_id = mdlt.id\n" +
            " where local_dungeon_log_id = " + local_dungeon_log_id + " and logNo = " + logNo + " and tx4_no >= " + tx4_no_list[(page - 1)] + " order by tx4_no ASC");
        }
        else
        {
            query = string.Format("\nselect * from local_dungeon_log_tx4 as ldlt inner join mst_dungeon_log_text as mdlt\n" +
            " on ldlt.mst_dungeon_log_text_id = mdlt.id\n" +
            " where local_dungeon_log_id = " + local_dungeon_log_id + " and logNo = " + logNo + " and tx4_no >= " + tx4_no_list[(page - 1)] + " and tx4_no < " + tx4_no_list[page] + " order by tx4_no ASC");
        }

        // dt is reused for the page query, so the tx4_no rows read above are discarded at this
        // point.
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return "ログの読み込みに失敗しました";
        }

        string ret = string.Empty;
        foreach (DataRow row in dt.Rows)
        {
            local_dungeon_log_tx4 local_log_tx4 = new local_dungeon_log_tx4(row);
            mst_DungeonLogText mst_text = new mst_DungeonLogText(row);
            string line = mst_text.log_text;
            for (int i = 0; i < TAGS.Length; i++)
            {
                line = line.Replace(TAGS[i], local_log_tx4.GetS()[i]);
            }
            ret += line + Environment.NewLine;
        }

        return RichTextChanger.Change(ret, false, fontSize);
    }

    /// <summary>
    /// Replays the enemy slots through the fight. Slots 1 to n start with the monsters values. A
    /// 100050 row sets the slot named by s1 to -1. A 100042 row records a snapshot. A 100045 row
    /// sets every slot to -1 and then records a snapshot. The list therefore has one entry per
    /// page-start row, matching GetBattleLogTotalPageCount.
    /// </summary>
    public static List<Dictionary<int, int>> GetBattleLogEnemies(int local_dungeon_log_id, int logNo, int[] monsters)
    {
        string query = string.Format("\nselect * from local_dungeon_log_tx4\n" + 
        "where local_dungeon_log_id={0} and logNo={1} and mst_dungeon_log_text_id in (100042, 100045, 100050);", local_dungeon_log_id, logNo);

        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return null;
        }

        local_dungeon_log_tx4[] rows = new local_dungeon_log_tx4[dt.Rows.Count];
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            rows[i] = new local_dungeon_log_tx4(dt.Rows[i]);
        }

        var ret = new List<Dictionary<int, int>>();
        // Keys are 1-based slot numbers. The snapshots below read keys 1 to 3, so monsters needs
        // at least three entries.
        var current = new Dictionary<int, int>();
        for (int i = 0; i < monsters.Length; i++)
        {
            current.Add(i + 1, monsters[i]);
        }

        for (int i = 0; i < rows.Length; i++)
        {
            local_dungeon_log_tx4 row = rows[i];
            int position;
            // s1 is parsed as the slot position, and only the 100050 branch uses it. A failed
            // parse leaves position at 0.
            int.TryParse(row.s1, out position);
            if (row.mst_dungeon_log_text_id == 100042)
            {
                // Each snapshot is a new dictionary, so later changes to current do not alter it.
                // For example, monsters [7,8,9] with rows 100042, then 100050 with s1="2", then
                // 100042 yields {7,8,9} and then {7,-1,9}.
                var set = new Dictionary<int, int>();
                set.Add(1, current[1]);
                set.Add(2, current[2]);
                set.Add(3, current[3]);
                ret.Add(set);
            }
            else if (row.mst_dungeon_log_text_id == 100050)
            {
                current[position] = -1;
            }
            else if (row.mst_dungeon_log_text_id == 100045)
            {
                // The keys are copied into a list first because assigning through the indexer
                // while enumerating Keys directly would invalidate the enumerator.
                var list = new List<int>(current.Keys);
                foreach (var v in list)
                {
                    current[v] = -1;
                }
                var set = new Dictionary<int, int>();
                set.Add(1, current[1]);
                set.Add(2, current[2]);
                set.Add(3, current[3]);
                ret.Add(set);
            }
        }

        return ret;
    }

    /// <summary>
    /// Builds replaceDict once from the whole template table. When ids repeat, the first row read
    /// is kept.
    /// </summary>
    private static void CreateReplaceDict()
    {
        if (replaceDict != null)
        {
            return;
        }

        SqliteManager.Initialize();

        DataTable dt;
        SqliteManager.ExecuteQuery("select * from mst_dungeon_log_text", out dt);

        replaceDict = new Dictionary<int, mst_DungeonLogText>();
        foreach (DataRow row in dt.Rows)
        {
            var mst = new mst_DungeonLogText(row);
            if (replaceDict.ContainsKey(mst.id))
            {
                continue;
            }
            replaceDict.Add(mst.id, mst);
        }
    }

    /// <summary>
    /// A null array gives an empty string, and null entries are skipped. A mtid with no template
    /// row makes the dictionary lookup throw KeyNotFoundException.
    /// </summary>
    public static string ReplaceLog(Title[] titles)
    {
        if (titles == null)
        {
            return string.Empty;
        }

        CreateReplaceDict();

        string ret = string.Empty;

        for (int i = 0; i < titles.Length; i++)
        {
            Title title = titles[i];
            if (title == null)
            {
                continue;
            }

            string line = replaceDict[title.mtid].log_text;
            for (int j = 0; j < TAGS.Length; j++)
            {
                line = line.Replace(TAGS[j], title.GetS()[j]);
            }

            ret += line + "\n";
        }
        // Lines are joined with "\n" and passed with font size 0, unlike the log-detail methods,
        // which take fontSize from the caller.
        return RichTextChanger.Change(ret, false, 0);
    }

    /// <summary>
    /// Same substitution as the Title overload, with the same null handling and template lookup,
    /// applied to Detail entries.
    /// </summary>
    public static string ReplaceLog(Detail[] details)
    {
        if (details == null)
        {
            return string.Empty;
        }

        CreateReplaceDict();

        string ret = string.Empty;

        for (int i = 0; i < details.Length; i++)
        {
            Detail detail = details[i];
            if (detail == null)
            {
                continue;
            }

            string line = replaceDict[detail.mtid].log_text;
            for (int j = 0; j < TAGS.Length; j++)
            {
                line = line.Replace(TAGS[j], detail.GetS()[j]);
            }

            ret += line + "\n";
        }
        return RichTextChanger.Change(ret, false, 0);
    }

    //##########
    // DB将来ログに保存
    //##########
    public static dungeon_result InsertDungeonFinish(response_DungeonFinish rdf)
    {
        dungeon_result result = null;

        for (int i = 0; i < rdf.dungeon_result.Length; i++)
        {
            if (rdf == null)
            {
                continue;
            }

            dungeon_result param = rdf.dungeon_result[i];
            // Entries whose party name is null are skipped entirely. If entry 0 is skipped, the
            // method returns null.
            if (param.trn_party.name == null)
            {
                continue;
            }

            // drop_item_string is normalized to an empty string so the length check never meets
            // null. A non-empty value is stored already converted to rich text.
            if (param.drop_item_string == null)
            {
                param.drop_item_string = string.Empty;
            }

            if (param.drop_item_string.Length > 0)
            {
                param.drop_item_string = RichTextChanger.Change(param.drop_item_string, false, 0);
            }

            for (int j = 0; j < param.party_character.update.Length; j++)
            {
                trn_CharacterStack trn_char = param.party_character.update[j];
                if (trn_char == null)
                {
                    continue;
                }
                trn_char.UpdateDatabase();
            }

            if (param.trn_player != null && param.trn_player.name != null)
            {
                param.trn_player.UpdateDatabase();
            }

            RewardDatabase.Reward<response.Reward>(param);

            // Each captured character is inserted as a local row. mst_character_id arrives as text
            // and is parsed to int, so a non-numeric value throws here.
            if (param.capture_stack.add != null && param.capture_stack.add.GetType().IsArray)
            {
                foreach (getCaptureStack getCapture in param.capture_stack.add)
                {
                    local.local_capture_characters local_char = new local.local_capture_characters(getCapture.trn_hobaku_id,
                                                                                                    int.Parse(getCapture.mst_character_id),
                                                                                                    getCapture.words);
                    local_char.InsertDatabase();
                }
            }


            //0のみ重要みたい
            if (i == 0)
            {
                result = param;
            }
        }



        DataTable dt;
        // The offset 2 keeps the two newest logs of the party, and up to the next ten ids are
        // selected for deletion. For example, with ids 1 to 6, ids 4, 3, 2 and 1 are removed and 5
        // and 6 are kept.
        string query = string.Format("select id from local_dungeon_logs where trn_party_id={0} order by id desc limit 2, 10;",
                                         GameManager.instance.selectPartyID);

        // Pruning failures do not affect the result. The stored result is still returned.
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return result;
        }

        //該当するデータが見つからなかった
        if (dt.Rows.Count == 0)
        {
            return result;
        }


        string delete_log = "delete from local_dungeon_logs where ";
        string delete_details = "delete from local_dungeon_log_details where ";
        string delete_tx4 = "delete from local_dungeon_log_tx4 where ";

        // Builds one OR chain per table, such as "id = 4 or id = 3". The separator is added only
        // between terms, never after the last one.
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            string logId = dt.Rows[i]["id"].ToString();
            delete_log += "id = " + logId;
            delete_details += "local_dungeon_log_id = " + logId;
            delete_tx4 += "local_dungeon_log_id = " + logId;

            if (i < dt.Rows.Count - 1)
            {
                delete_log += " or ";
                delete_details += " or ";
                delete_tx4 += " or ";
            }
        }

        // The three deletes run unconditionally and their results are ignored. The parent log row
        // is removed before its details and tx4 rows.
        SqliteManager.ExecuteNonQuery(delete_log + ";");
        SqliteManager.ExecuteNonQuery(delete_details + ";");
        SqliteManager.ExecuteNonQuery(delete_tx4 + ";");

        return result;
    }

    //##############
    // 日付の変更
    //##############
    public static local_dungeon_logs GetDatabaseEndDate(long trn_party_id)
    {
        // Returns the same row as Get_local_dungeon_logs with order 0: the newest log of the
        // party, or null.
        string query = string.Format("\n" + @"select * from local_dungeon_logs
where trn_party_id = {0}
order by id desc limit 1;", trn_party_id);

        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return null;
        }

        //該当するデータが見つからなかった
        if (dt.Rows.Count == 0)
        {
            return null;
        }

        return new local_dungeon_logs(dt.Rows[0]);
    }

    //##############
    // dungeon_selectのnamae用
    //##############
    public static string GetDungeonName(int mst_dungeon_id)
    {
        // Returns an empty string both when the query fails and when no dungeon has this id.
        string query = string.Format("select name from mst_dungeon where id={0};", mst_dungeon_id);
        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return string.Empty;
        }

        if (dt.Rows.Count == 0)
        {
            return string.Empty;
        }

        return dt.Rows[0]["name"].ToString();
    }

    //#############
    // ダンジョン開催シリーズの取得
    //#############
    public static List<int> getDungeonReleaseIdList()
    {
        // One entry per release row, so duplicates are kept. Null means the query failed.
        string query = string.Format("select mst_dungeon_id from trn_dungeon_release;");
        DataTable dt;
        if (SqliteManager.ExecuteQuery(query, out dt))
        {
            List<int> DungeonReleaseIdList = new List<int>();
            foreach (DataRow row in dt.Rows)
            {
                DungeonReleaseIdList.Add(int.Parse(row["mst_dungeon_id"].ToString()));
            }
            return DungeonReleaseIdList;
        }
        return null;
    }

    public static List<Dungeon> getDungeonReleaseNormalSeriesList()
    {
        DataTable dt;
        List<Dungeon> dungeon_series_list = new List<Dungeon>();
        // Series are selected through released dungeons of type 0. The outer IN returns each
        // series once, however many of its dungeons are released.
        string query = string.Format(@"select id as series_id, name as series_name from mst_dungeon_series
            where id in ( select series_id from mst_dungeon
            where ( id in ( select mst_dungeon_id from trn_dungeon_release ) and dungeon_type = 0)
            order by series_id ASC);");

        if (SqliteManager.ExecuteQuery(query, out dt))
        {
            foreach (DataRow row in dt.Rows)
            {
                Dungeon dungeon = new Dungeon(row);
                // The type is stamped by the caller because the query returns only series columns.
                // A failed query yields an empty list rather than null.
                dungeon.dungeon_type = 0;
                dungeon_series_list.Add(dungeon);
            }

        }
        return dungeon_series_list;
    }

    //開催シリーズを取得する
    public static List<Dungeon> getDungeonReleaseSeriesList(long secondsLeftLimitDungeon)
    {
        DataTable dt;
        List<Dungeon> dungeon_series_list = new List<Dungeon>();

        // Queries each special type from 1 to 3 separately and tags the results with the loop
        // counter. A series with released dungeons of two types appears once per type.
        for (int i = 1; i <= 3; i++)
        {
            // 期間開催か判断し制限時間が0以下なら配布は加えない
            if (i == (int)DUNGEON_TYPE.TIMELIMIT && secondsLeftLimitDungeon <= 0)
            {
                continue;
            }

            string dungeon_dtype = "( id in ( select mst_dungeon_id from trn_dungeon_release ) and dungeon_type = " + i.ToString() + ")";

            string query = string.Format(@"select id as series_id, name as series_name from mst_dungeon_series
                where id in ( select series_id from mst_dungeon
                where {0}
                order by series_id ASC);", dungeon_dtype);

            if (SqliteManager.ExecuteQuery(query, out dt))
            {
                foreach (DataRow row in dt.Rows)
                {
                    Dungeon dungeon = new Dungeon(row);
                    dungeon.dungeon_type = i;
                    dungeon_series_list.Add(dungeon);
                }

            }
        }
        return dungeon_series_list;
    }

    public static int GetLatestDungeonSeries()
    {
        // Sorting by series_id descending and reading the first row yields the highest series
        // among released type-0 dungeons. Returns 0 when there is none or the query fails.
        string query = string.Format(@"select mst_dungeon.series_id from trn_dungeon_release join mst_dungeon
  on trn_dungeon_release.mst_dungeon_id=mst_dungeon.id where mst_dungeon.dungeon_type=0 order by mst_dungeon.series_id desc;");
        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return 0;
        }
        if (dt.Rows.Count == 0)
        {
            return 0;
        }

        return int.Parse(dt.Rows[0]["series_id"].ToString());
    }

    public static List<int> GetPortableGroupIds()
    {
        // One group_id per mst_portable row, so groups with several classes repeat. Null means the
        // query failed.
        string query = string.Format(@"select group_id from mst_portable");
        DataTable dt;
        if (SqliteManager.ExecuteQuery(query, out dt))
        {
            List<int> PortableGroupIds = new List<int>();
            foreach (DataRow row in dt.Rows)
            {
                PortableGroupIds.Add(int.Parse(row["group_id"].ToString())); 
            }
            return PortableGroupIds;
        }
        return null;
    }

    public static List<mst.mst_Portable> GetPortableItems()
    {
        string query = string.Format(@"select * from mst_portable");
        DataTable dt;
        if (SqliteManager.ExecuteQuery(query, out dt))
        {
            List<mst.mst_Portable> PortableItems = new List<mst.mst_Portable>();
            foreach (DataRow row in dt.Rows)
            {
                mst.mst_Portable Item = new mst.mst_Portable(row);
                PortableItems.Add(Item);
            }
            return PortableItems;
        }
        return null;
    }

    /// <summary>
    /// Turns the party's item slots into mst_portable id → amount. Slot index i is group i+1. A
    /// value of 0 is skipped, values 4 and up mean class value-3 with amount 1, and lower values
    /// mean class value with amount 2. For example, [0,2,5] gives group 2 class 2 ×2 and group 3
    /// class 2 ×1.
    /// </summary>
    public static Dictionary<int, int> GetUsePortables(long trn_party_id)
    {
        int[] party_items = local_party_items.GetDatabase(trn_party_id).Items;
        Dictionary<int, int> items = new Dictionary<int, int>();

        for (int i = 0; i < party_items.Length; i++)
        {
            int num = party_items[i];
            if (num != 0)
            {
                int amount = (num >= 4) ? 1 : 2;
                int groupId = i + 1;
                int classId = (num >= 4) ? (num - 3) : num;

                string query = string.Format(@"select id from mst_portable where group_id={0} and class_id={1};", groupId, classId);

                DataTable dt;
                if (!SqliteManager.ExecuteQuery(query, out dt))
                {
                    // The first failed or empty lookup ends the scan, so only the items found
                    // before it are returned.
                    return items;
                }
                if (dt.Rows.Count == 0)
                {
                    return items;
                }
                items.Add(int.Parse(dt.Rows[0]["id"].ToString()), amount);
            }
        }
        return items;
    }

    public static string GetMonsterImage(int id)
    {
        string query = string.Format(@"select image_name from mst_monster where id = {0};", id);
        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return null;
        }
        if (dt.Rows.Count == 0)
        {
            return null;
        }

        // Returns the image name, or null when the query fails or no monster has this id.
        return new mst_Monster(dt.Rows[0]).image_name;
    }

    public static bool AllLogDelete()
    {
        // Tables are cleared in this order. The first failed delete returns false, leaving the
        // tables before it already empty.
        string[] tables = new string[]
        {
        "local_dungeon_log_details",
        "local_dungeon_log_tx4",
        "local_dungeon_logs"
        };
        for (int i = 0; i < tables.Length; i++)
        {
            string query = "delete from " + tables[i] + ";";
            if (!SqliteManager.ExecuteNonQuery(query))
            {
                return false;
            }
        }
        return true;
    }

    public static int[] GetNormalDungeonSeriesIds()
    {
        // Distinct type-0 series ids in ascending order. An empty table gives an empty array, and
        // a failed query gives null.
        string query = "select distinct series_id from mst_dungeon where dungeon_type=0 order by series_id asc";
        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return null;
        }

        int[] list = new int[dt.Rows.Count];
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            list[i] = int.Parse(dt.Rows[i]["series_id"].ToString());
        }
        return list;
    }

    /// <summary>
    /// Sums contribution points per series. Every series in mst_dungeon starts at 0, and each
    /// kouken entry adds to the series its dungeon belongs to. For example, rows (101,1), (102,1),
    /// (201,2) with entries {101,5} and {102,3} give {1:8, 2:0}.
    /// </summary>
    public static Dictionary<int, int> GetSeriesKoukenPoint(response.response_KoukenGet rsp)
    {
        string query = "select id, series_id from mst_dungeon";
        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return null;
        }

        var seriesPoint = new Dictionary<int, int>();
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            var seriesId = int.Parse(dt.Rows[i]["series_id"].ToString());
            if (!seriesPoint.ContainsKey(seriesId))
            {
                seriesPoint.Add(seriesId, 0);
            }
        }

        for (int i = 0; i < rsp.trn_dungeon_kouken.Length; i++)
        {
            var item = rsp.trn_dungeon_kouken[i];
            var dungeonId = item.mst_dungeon_id;
            // The series is found by a linear scan of the rows. If the dungeon id is absent,
            // seriesId stays -1, no such key exists, and the += throws.
            var seriesId = -1;
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                if (int.Parse(dt.Rows[j]["id"].ToString()) == dungeonId)
                {
                    seriesId = int.Parse(dt.Rows[j]["series_id"].ToString());
                    break;
                }
            }
            seriesPoint[seriesId] += item.kouken_point;
        }

        return seriesPoint;
    }

    /// <summary>
    /// Marks the selected party as in a dungeon, then upserts and deletes ticket stacks. The first
    /// failing step returns false, and earlier steps are not undone.
    /// </summary>
    public static bool DungeonStart(response.response_DungeonStart rsp)
    {
        if (!PartyDatabase.UpdateStatus(GameManager.instance.selectPartyID, (int)Party.Status.Dungeon))
        {
            return false;
        }

        if (!TrnManager.Upsert<trn_TicketStack>(rsp.trn_ticket_stack.update))
        {
            return false;
        }

        if (!TrnManager.Delete<trn_TicketStack>(rsp.trn_ticket_stack.delete))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only dungeon_result[0] is used. The player is saved and the menu refreshed only when the
    /// name is non-empty. The party is then updated, and contribution data, if present, updates
    /// GameManager's beginner flag and point base.
    /// </summary>
    public static bool DungeonFinish(response.response_DungeonFinish rsp)
    {
        trn_Player player = rsp.dungeon_result[0].trn_player;
        if (!string.IsNullOrEmpty(player.name))
        {
            if (!player.UpdateDatabase())
            {
                return false;
            }
            MenuManager.instance.UpdateUserData(player);
        }
        if (!TrnManager.Update<trn_Party>(new trn_Party[]
        {
            rsp.dungeon_result[0].trn_party
        }))
        {
            return false;
        }
        if (rsp.dungeon_result[0].kouken != null && rsp.dungeon_result[0].kouken.trn_dungeon_kouken != null)
        {            
            GameManager.instance.isBeginner = rsp.dungeon_result[0].kouken.beginner_flg.ToBool();
            // kouken_point arrives as a string and is parsed to int, so a non-numeric value throws
            // here.
            GameManager.instance.koukenPointBase.UpdateKoukenPointBase(int.Parse(rsp.dungeon_result[0].kouken.kouken_point), new trn.trn_DungeonKouken[] { rsp.dungeon_result[0].kouken.trn_dungeon_kouken });
        }
        return true;
    }

    /// <summary>
    /// Applies the server's character and party updates, then removes the selected party's newest
    /// log from all three log tables. It returns false at the first failure, including when the
    /// party has no log.
    /// </summary>
    public static bool DungeonGiveup(response.response_DungeonGiveup rsp)
    {
        if (!TrnManager.Update<trn_CharacterStack>(rsp.trn_character_stack.update))
        {
            return false;
        }
        if (!TrnManager.Update<trn_Party>(rsp.trn_party.update))
        {
            return false;
        }


        DataTable dt;
        // With limit 1 the loop below runs at most once, so the OR separators are never added.
        string query = string.Format("select id from local_dungeon_logs where trn_party_id={0} order by id desc limit 1;",
                                         GameManager.instance.selectPartyID);

        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return false;
        }

        //該当するデータが見つからなかった
        if (dt.Rows.Count == 0)
        {
            return false;
        }


        string delete_log = "delete from local_dungeon_logs where ";
        string delete_details = "delete from local_dungeon_log_details where ";
        string delete_tx4 = "delete from local_dungeon_log_tx4 where ";

        for (int i = 0; i < dt.Rows.Count; i++)
        {
            string logId = dt.Rows[i]["id"].ToString();
            delete_log += "id = " + logId;
            delete_details += "local_dungeon_log_id = " + logId;
            delete_tx4 += "local_dungeon_log_id = " + logId;

            if (i < dt.Rows.Count - 1)
            {
                delete_log += " or ";
                delete_details += " or ";
                delete_tx4 += " or ";
            }
        }

        if (!SqliteManager.ExecuteNonQuery(delete_log + ";"))
        {
            return false;
        }

        if (!SqliteManager.ExecuteNonQuery(delete_details + ";"))
        {
            return false;
        }

        if (!SqliteManager.ExecuteNonQuery(delete_tx4 + ";"))
        {
            return false;
        }
        return true;
    }

    public static int GetShortcutCost(long trn_party_id)
    {
        // Reads shortcut_rg of the dungeon tied to the party's newest log. Returns -1 when the
        // query fails or no log joins to mst_dungeon.
        string query = string.Format(@"select shortcut_rg from mst_dungeon join local_dungeon_logs
  on mst_dungeon.id=local_dungeon_logs.mst_dungeon_id
  where trn_party_id={0} order by local_dungeon_logs.id desc limit 1;", trn_party_id);

        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return -1;
        }
        if (dt.Rows.Count == 0)
        {
            return -1;
        }

        return new mst_Dungeon(dt.Rows[0]).shortcut_rg;
    }

    /// <summary>
    /// Same three-table removal as DungeonGiveup, but for any party. The deletes run in order and
    /// stop at the first failure, so a failure after the first delete leaves detail or tx4 rows
    /// whose parent log is gone.
    /// </summary>
    public static bool DeleteLatestLog(long trn_party_id)
    {
        // Delete the local dungeon log of the latest for local database.
        string query = string.Format(@"select id from local_dungeon_logs where trn_party_id={0} order by id desc limit 1;", trn_party_id);

        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return false;
        }
        if (dt.Rows.Count == 0)
        {
            return false;
        }

        long localDungeonLogId = long.Parse(dt.Rows[0]["id"].ToString());

        query = string.Format(@"delete from local_dungeon_logs where id={0};", localDungeonLogId);
        if (!SqliteManager.ExecuteNonQuery(query))
        {
            return false;
        }

        query = string.Format(@"delete from local_dungeon_log_details where local_dungeon_log_id={0};", localDungeonLogId);
        if (!SqliteManager.ExecuteNonQuery(query))
        {
            return false;
        }

        query = string.Format(@"delete from local_dungeon_log_tx4 where local_dungeon_log_id={0};", localDungeonLogId);
        if (!SqliteManager.ExecuteNonQuery(query))
        {
            return false;
        }

        return true;
    }

    //############
    // 挑戦できるかどうか
    //############
    public static bool IsDungeonOpen(int mst_dungeon_id)
    {
        // Only the first release row for the dungeon is checked. If none exists, the dungeon
        // counts as closed.
        string query = string.Format(@"select * from trn_dungeon_release where mst_dungeon_id={0};", mst_dungeon_id);

        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return false;
        }
        if (dt.Rows.Count == 0)
        {
            return false;
        }

        trn_DungeonRelease dungeon = new trn_DungeonRelease(dt.Rows[0]);
        // The answer comes from GameManager.instance.IsInPeriod applied to the row's start and end
        // times.
        return GameManager.instance.IsInPeriod(dungeon.Start_datetime, dungeon.End_datetime);
    }

    public static bool GetOpenLatestNormalDungeon(out int mst_dungeon_id, out int series_id)
    {
        mst_dungeon_id = 0;
        series_id = 0;

        // Among released dungeons with series_id below 2000, the one with the highest
        // mst_dungeon_id is picked. The out values stay 0 when false is returned.
        string query = @"select mst_dungeon_id, series_id
  from trn_dungeon_release join mst_dungeon on trn_dungeon_release.mst_dungeon_id=mst_dungeon.id
  where series_id<2000 order by mst_dungeon_id desc limit 1;";

        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return false;
        }
        if (dt.Rows.Count == 0)
        {
            return false;
        }

        mst_dungeon_id = int.Parse(dt.Rows[0]["mst_dungeon_id"].ToString());
        series_id = int.Parse(dt.Rows[0]["series_id"].ToString());

        return true;
    }

}
