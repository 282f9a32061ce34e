/*
 * Writes a dungeon start response into local SQLite tables across several frames, then runs a
 * callback and destroys its own GameObject. SetInformation starts the coroutine. WriteLogs inserts
 * the main log row, reads the largest id, and inserts one detail row per log entry. Each entry's
 * detail records are grouped into multi-row replace statements. If the max-id query fails, the
 * callback runs right after the main insert.
 */
using UnityEngine;
using System.Collections;
using local;
using response;
using System;
namespace BattleField
{
    public class BattleFieldSQLWriter : MonoBehaviour
    {
        private const string TX4_SQL = "replace into local_dungeon_log_tx4 values";


        // Use this for initialization
        void Start()
        {

        }

        public void SetInformation(response_DungeonStart data, Action callback)
        {
            StartCoroutine(WriteLogs(data, callback));
        }

        private IEnumerator WriteLogs(response_DungeonStart data, Action callback)
        {

            //DB書き込み
            local_dungeon_logs ldl = new local_dungeon_logs(data);
            ldl.InsertDatabase();
            // Yields a frame between writes so the work is spread out over time.
            yield return null;
            DataTable dt;
            if (SqliteManager.ExecuteQuery("select max(id) from local_dungeon_logs", out dt))
            {
                // The highest id is taken as the row just inserted, and the detail rows are linked
                // to it.
                int maxID = int.Parse (dt.Rows[0]["max(id)"].ToString());
                for (int i = 0; i < data.GetDungeonLog.li.Length; i++)
                {
                    local_dungeon_log_details ldld = new local_dungeon_log_details(maxID, data.GetDungeonLog.li[i]);
                    ldld.InsertDatabase();

                    // Entries with no detail array get only their detail row.
                    if (data.GetDungeonLog.li[i].tx.detail == null)
                    {
                        continue;
                    }

                    LI li = data.GetDungeonLog.li[i];
                    Detail[] details = li.tx.detail;

                    string sql = TX4_SQL;
                    for (int j = 0; j < details.Length; j++)
                    {
                        local_dungeon_log_tx4 logtx4 = new local_dungeon_log_tx4(details[j]);

                        bool isWrite = false;
                        // Value throws if the detail row's nullable id is null.
                        logtx4.local_dungeon_log_id = ldld.local_dungeon_log_id.Value;
                        logtx4.logNo = li.lno;

                        // A statement is flushed every 100 records and at the last one: 250
                        // details give statements of 100, 100 and 50 rows. Flushed rows end in ";"
                        // and the others in ", ".
                        if (j == (details.Length - 1) || j % 100 == 99)
                        {
                            isWrite = true;
                        }

                        if (isWrite)
                        {
                            sql += logtx4.InsertValues();
                            sql += ";";
                            SqliteManager.ExecuteNonQuery(sql);
                            yield return null;
                            sql = TX4_SQL;
                        }
                        else
                        {
                            sql += logtx4.InsertValues() + ", ";
                        }
                    }
                }
            }
            callback();
            // The object is destroyed 0.1 s after the callback has run.
            Destroy(this.gameObject, 0.1f);
        }
     }
}
