/*
 * Lookups and cost calculations for temple services: seeds with their owned counts, level and
 * rarity cost data for treatment and revival, soul forget and learn data, composite-skill ids and
 * success rates, and revival data, all read from SQLite through SqliteManager. GetTreatmentCost
 * and GetReviveCost combine mst_level and mst_cost_rate rows into a rounded-up price and use
 * negative return values as failure codes. Farewell applies a server response that removes
 * characters, running party removal, deletions and equipment updates in sequence and stopping at
 * the first step that fails.
 */
using System.Collections.Generic;
using System.Data;
using UnityEngine;
using mst;
using def;

public class TempleDatabase
{
    /// <summary>
    /// Returns null only if the query itself fails; after a successful query it reads the first row
    /// directly.
    /// </summary>
    public static mst_Seed GetMstSeedData(int id)
    {
        var query = string.Format("select * from mst_seed where id = {0};", id);

        DataTable dt;
        mst_Seed data = null;
        if (SqliteManager.ExecuteQuery(query, out dt))
        {
            data = new mst_Seed(dt.Rows[0]);
        }
        return data;
    }

    /// <summary>
    /// 全ての功績のデータ
    /// </summary>
    public static List<Seed> GetMstSeedDataList()
    {
        // Calls SqliteManager.Initialize before querying, as GetSeedCount also does for each seed
        // it is called on.
        SqliteManager.Initialize();

        List<Seed> dataList = new List<Seed>();
        var query = string.Format("select * from mst_seed;");

        DataTable dt;
        if (SqliteManager.ExecuteQuery(query, out dt))
        {
            foreach (DataRow row in dt.Rows)
            {
                Seed seed = new Seed(row);
                // Runs one extra count query per master row, so N seeds cost N+1 queries.
                seed.count = GetSeedCount(seed.id);
                dataList.Add(seed);
            }
        }

        return dataList;
    }

    /// <summary>
    /// Reads the count column as text and parses it, returning 0 when the query fails or no stack
    /// row exists for the seed.
    /// </summary>
    public static int GetSeedCount(long mst_seed_id)
    {
        SqliteManager.Initialize();

        var query = string.Format("select count from trn_seed_stack where mst_seed_id = {0};", mst_seed_id);

        DataTable dt;
        if (SqliteManager.ExecuteQuery(query, out dt) && (dt.Rows.Count > 0))
        {
            return int.Parse(dt.Rows[0]["count"].ToString());
        }
        else
        {
            return 0;
        }
    }

    public static mst_Level GetLevelData(int level)
    {
        var query = string.Format(
@"
select * from mst_level
where level = {0}", level);

        DataTable dt;
        mst_Level data = null;
        if (SqliteManager.ExecuteQuery(query, out dt))
        {
            data = new mst_Level(dt.Rows[0]);
        }
        return data;
    }

    /// <summary>
    /// The type argument chooses the cost table entry: GetTreatmentCost passes 1 and GetReviveCost
    /// passes 2.
    /// </summary>
    public static mst_CostRate GetCostData(int type, int rare)
    {
        var query = string.Format(
@"
select * from mst_cost_rate
where type = {0} and rare = {1}", type, rare);

        DataTable dt;
        mst_CostRate data = null;
        if (SqliteManager.ExecuteQuery(query, out dt))
        {
            data = new mst_CostRate(dt.Rows[0]);
        }
        return data;
    }

    /// <summary>
    /// Returns -1 when GetLevelData returns null and -2 when the rate row is null, so callers must
    /// check for negatives before showing a price. Adding 0.9999 and then truncating rounds up: a
    /// cost of 150 at rate 1.25 gives 187.5, then 188.4999, then 188. A product already at 180.0
    /// stays 180.
    /// </summary>
    public static int GetTreatmentCost(int level, int rare)
    {
        var levelData = GetLevelData(level);
        if (levelData == null)
            return -1;

        var costData = GetCostData(1, rare);
        if (costData == null)
            return -2;

        return (int)(levelData.abnormal_cost * costData.rate + 0.9999f);
    }

    /// <summary>
    /// Same flow and error codes as GetTreatmentCost, but it uses revive_cost and cost type 2.
    /// </summary>
    public static int GetReviveCost(int level, int rare)
    {
        var levelData = GetLevelData(level);
        if (levelData == null)
            return -1;

        var costData = GetCostData(2, rare);
        if (costData == null)
            return -2;

        return (int)(levelData.revive_cost * costData.rate + 0.9999f);
    }
    public static mst_SoulForget GetSoulForgetDataFromRare(int rare)
    {
        var query = string.Format(
          "select * from mst_soul_forget where rare = {0};",
          rare);

        DataTable dt;
        mst_SoulForget data = null;
        if (SqliteManager.ExecuteQuery(query, out dt))
        {
            data = new mst_SoulForget(dt.Rows[0]);
        }
        return data;
    }

    /// <summary>
    /// Unlike the neighbouring lookups, this one also returns null when no row matches the rank.
    /// </summary>
    public static mst_SoulLearn GetSoulLearnDataFromRank(int rank)
    {
        var query = string.Format(
          "select * from mst_soul_learn where rank = {0};",
          rank);

        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return null;
        }

        if (dt.Rows.Count == 0)
            return null;

        return new mst_SoulLearn(dt.Rows[0]);
    }

    /// <summary>
    /// Returns every composite recipe for the base skill, and an empty list on query failure.
    /// </summary>
    public static List<mst_CompositeSkill> GetCompositeSkillList(int baseSkillId)
    {
        var query = string.Format(
          "select * from mst_composite_skill where base_skill_id = {0};",
          baseSkillId);

        DataTable dt;
        var dataList = new List<mst_CompositeSkill>();
        if (SqliteManager.ExecuteQuery(query, out dt))
        {
            foreach (DataRow row in dt.Rows)
            {
                dataList.Add(new mst_CompositeSkill(row));
            }
        }
        return dataList;
    }

    /// <summary>
    /// Returns 0 when the query fails; otherwise it parses the id from the first matching row.
    /// </summary>
    public static int GetCompositeSkillId(int baseSkillId, int materialSkillId, int resultSkillId)
    {
        var query = string.Format(
            "select id from mst_composite_skill where base_skill_id = {0} and material_skill_id = {1} and result_skill_id = {2};",
            baseSkillId, materialSkillId, resultSkillId);

        DataTable dt;
        var id = 0;
        if (SqliteManager.ExecuteQuery(query, out dt))
        {
            id = int.Parse(dt.Rows[0]["id"].ToString());
        }
        return id;
    }

    /// <summary>
    /// Returns 0 when the query fails; otherwise it parses success_percent from the first row with
    /// float.Parse.
    /// </summary>
    public static float GetCompositeSkillSuccessPercent(int baseRank, int materialRank, int resultRank)
    {
        var query = string.Format(
            "select success_percent from mst_composite_skill_lot where base_rank = {0} and material_rank = {1} and result_rank = {2};",
            baseRank, materialRank, resultRank);

        DataTable dt;
        float Percent = 0;
        if (SqliteManager.ExecuteQuery(query, out dt))
        {
            Percent = float.Parse(dt.Rows[0]["success_percent"].ToString());
        }
        return Percent;
    }

    public static List<mst_Revival> GetMstRevivalDataList()
    {

        var query = string.Format("select * from mst_revival;");

        DataTable dt;
        List<mst.mst_Revival> dataList = new List<mst.mst_Revival>();
        if (SqliteManager.ExecuteQuery(query, out dt))
        {
            foreach (DataRow row in dt.Rows)
            {
                dataList.Add(new mst_Revival(row));
            }
        }

        return dataList;
    }

    /// <summary>
    /// Applies the server response in a fixed order: it takes the deleted characters out of
    /// parties, deletes character stacks and player units, then writes the weapon, guard and
    /// accessory stack updates. It returns false at the first step that fails, and steps already
    /// done are left as applied.
    /// </summary>
    public static bool Farewell(response.response_Independence rsp)
    {
        // Gathers the ID of every character stack in the delete list so UpdateRemoveMembers can
        // clear them from parties before their rows are deleted.
        var characterIds = new long[rsp.trn_character_stack.delete.Length];
        for (int i = 0; i < rsp.trn_character_stack.delete.Length; i++)
        {
            characterIds[i] = rsp.trn_character_stack.delete[i].ID;
        }

        // パーティーメンバーを外す
        if (!PartyDatabase.UpdateRemoveMembers(characterIds))
        {
            return false;
        }
        if (!TrnManager.Delete<trn.trn_CharacterStack>(rsp.trn_character_stack.delete))
        {
            return false;
        }
        if (!TrnManager.Delete<trn.trn_PlayerUnit>(rsp.trn_player_unit.delete))
        {
            return false;
        }
        // The three equipment tables are written with Update from the response's update lists, not
        // deleted.
        if (!TrnManager.Update<trn.trn_WeaponStack>(rsp.trn_weapon_stack.update))
        {
            return false;
        }
        if (!TrnManager.Update<trn.trn_GuardStack>(rsp.trn_guard_stack.update))
        {
            return false;
        }
        if (!TrnManager.Update<trn.trn_AccessoryStack>(rsp.trn_accessory_stack.update))
        {
            return false;
        }

        return true;
    }
}
