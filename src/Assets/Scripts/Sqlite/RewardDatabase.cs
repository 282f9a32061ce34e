/*
 * Writes a reward's player, book and stack changes into the local database, and looks up display
 * names for reward types.
 */
using System.Data;
using def;

/// <summary>
/// 報酬のデータベース操作
/// </summary>
public class RewardDatabase
{
    /// <summary>
    /// 報酬の各スタックをローカルDBに反映する
    /// </summary>
    public static bool Reward<T>(T reward) where T : response.Reward
    {
        // A reward whose trn_player is null or has an empty name carries no player change, so the
        // update is skipped.
        if (reward.trn_player != null && !string.IsNullOrEmpty(reward.trn_player.name))
        {
            if (!reward.trn_player.UpdateDatabase())
            {
                return false;
            }
        }

        // The character book insert runs for every reward, even one with no player change.
        if (!reward.trn_character_book.InsertDatabase())
        {
            return false;
        }

        // && stops at the first Apply that fails, and the stacks applied before it stay written.
        // This method does not undo them.
        return TrnManager.Apply(reward.trn_character_stack.add, reward.trn_character_stack.update, reward.trn_character_stack.delete)
            && TrnManager.Apply(reward.trn_player_unit.add, reward.trn_player_unit.update, reward.trn_player_unit.delete)
            && TrnManager.Apply(reward.trn_weapon_stack.add, reward.trn_weapon_stack.update, reward.trn_weapon_stack.delete)
            && TrnManager.Apply(reward.trn_guard_stack.add, reward.trn_guard_stack.update, reward.trn_guard_stack.delete)
            && TrnManager.Apply(reward.trn_accessory_stack.add, reward.trn_accessory_stack.update, reward.trn_accessory_stack.delete)
            && TrnManager.Apply(reward.trn_item_stack.add, reward.trn_item_stack.update, reward.trn_item_stack.delete)
            && TrnManager.Apply(reward.trn_jewel_stack.add, reward.trn_jewel_stack.update, reward.trn_jewel_stack.delete)
            && TrnManager.Apply(reward.trn_seed_stack.add, reward.trn_seed_stack.update, reward.trn_seed_stack.delete)
            && TrnManager.Apply(reward.trn_training_stone_stack.add, reward.trn_training_stone_stack.update, reward.trn_training_stone_stack.delete)
            && TrnManager.Apply(reward.trn_ticket_stack.add, reward.trn_ticket_stack.update, reward.trn_ticket_stack.delete)
            && TrnManager.Apply(reward.trn_summon_series.add, reward.trn_summon_series.update, reward.trn_summon_series.delete)
            && TrnManager.Apply(reward.trn_dungeon_release.add, reward.trn_dungeon_release.update, reward.trn_dungeon_release.delete);
    }

    /// <summary>
    /// 報酬の名前
    /// </summary>
    public static string GetMasterName(RewardType type, int sub_id)
    {
        // The three currency types get fixed names and no database lookup.
        switch (type)
        {
            case RewardType.rg:
                return "金貨";
            case RewardType.adventure_point:
                return "銀貨";
            case RewardType.game_coin:
                return "銭貨";
        }

        // The enum member's name becomes the table suffix. For example, a member named item with
        // sub_id 5 reads name from mst_item where id = 5.
        string query = string.Format("select name from mst_{0} where id = {1};", type.ToString(), sub_id);
        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt) || dt.Rows.Count == 0)
        {
            // An empty string means the query failed or no master row has that id.
            return string.Empty;
        }
        return dt.Rows[0]["name"].ToString();
    }
}
