/*
 * Builds the quest list by joining each server quest to its local master row, and passes quest
 * rewards on to RewardDatabase.
 */
using System.Collections.Generic;
using System.Data;
using trn;

/// <summary>
/// 依頼のデータベース操作
/// </summary>
public class QuestDatabase
{
    /// <summary>
    /// サーバーの依頼 (状態付き) にマスタの内容を付けた一覧
    /// </summary>
    public static List<common.Quest> GetQuestList(response.response_QuestInquire res)
    {
        List<common.Quest> questList = new List<common.Quest>();
        foreach (trn_Quest trn in res.trn_quest)
        {
            // The id is aliased to mst_quest_id so that common.Quest finds the column under that
            // name.
            string query = string.Format("select id as mst_quest_id, title, description, reward_text, open_type, icon from mst_quest where id = {0};", trn.mst_quest_id);
            DataTable dt;
            // A quest with no master row is skipped, so the list can be shorter than
            // res.trn_quest.
            if (SqliteManager.ExecuteQuery(query, out dt) && dt.Rows.Count > 0)
            {
                common.Quest quest = new common.Quest(dt.Rows[0]);
                quest.clear_flag = trn.clear_flg;
                questList.Add(quest);
            }
        }
        return questList;
    }

    /// <summary>
    /// 依頼の報酬を反映する
    /// </summary>
    public static bool Reward(response.Reward reward)
    {
        return RewardDatabase.Reward(reward);
    }
}
