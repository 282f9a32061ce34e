/*
 * Reads supply items (jewels, seeds, training stones, tickets) from the local SQLite store through
 * SqliteManager.ExecuteQuery. The generic methods substitute the SupplyType name into the
 * trn_X_stack and mst_X table names, join owned stacks to their master rows, and wrap each row in
 * the matching Supply subclass. Ticket stacks are read through a charge_count column where the
 * other types use count. The remaining methods fetch single master rows by id, or training-stone
 * stacks filtered by kind, returning null or an empty list when nothing is found.
 */
using System.Collections.Generic;
using System.Data;
using UnityEngine;

/// <summary>
/// Although it derives from MonoBehaviour, every member is static, so it can be called without
/// being attached to a GameObject.
/// </summary>
public class SupplyDatabase : MonoBehaviour
{
    /// <summary>
    /// Returns every owned stack of one supply type. For SupplyType.seed the query reads
    /// trn_seed_stack.count joined to mst_seed.name, and for ticket it reads
    /// trn_ticket_stack.charge_count instead.
    /// </summary>
    public static List<Supply> GetStacks(def.SupplyType supplyType)
    {
        // Table names come from supplyType.ToString(), so each enum member name must match its
        // table prefix exactly.
        string query = string.Format(
            "select trn_{0}_stack.id, trn_{0}_stack.mst_{0}_id, trn_{0}_stack.{1}, mst_{0}.name from trn_{0}_stack " +
            "join mst_{0} on trn_{0}_stack.mst_{0}_id=mst_{0}.id;",
                        supplyType.ToString(), supplyType == def.SupplyType.ticket ? "charge_count" : "count");
        List<Supply> supplies = new List<Supply>();

        DataTable dt;
        // When the query fails, the method returns the empty list rather than null.
        var succeeded = SqliteManager.ExecuteQuery(query, out dt);
        if (succeeded)
        {
            foreach (DataRow row in dt.Rows)
            {
                switch (supplyType)
                {
                    case def.SupplyType.jewel:
                        {
                            Jewel jewel = new Jewel(row);
                            supplies.Add(jewel);
                        }
                        break;
                    case def.SupplyType.seed:
                        {
                            Seed seed = new Seed(row);
                            supplies.Add(seed);
                        }
                        break;
                    case def.SupplyType.training_stone:
                        {
                            TrainingStone trainingStone = new TrainingStone(row);
                            supplies.Add(trainingStone);
                        }
                        break;
                    case def.SupplyType.ticket:
                        {
                            Ticket ticket = new Ticket(row);
                            supplies.Add(ticket);
                        }
                        break;
                    // Supply types other than the four handled here are skipped, so their rows
                    // produce no entries.
                    default:
                        break;
                }
            }
        }
        return supplies;
    }
    /// <summary>
    /// Returns the owned stack for one master id, or null when the query fails, finds no row, or
    /// the type is unhandled.
    /// </summary>
    public static Supply GetStack(def.SupplyType supplyType, int mst_id)
    {
        string query = string.Format(
"select trn_{0}_stack.id, trn_{0}_stack.mst_{0}_id, trn_{0}_stack.count, mst_{0}.name from trn_{0}_stack\n" +
"  join mst_{0} on trn_{0}_stack.mst_{0}_id=mst_{0}.id\n" +
"  where mst_{0}.id={1};", supplyType.ToString(), mst_id);

        // Rebuilds the whole query for tickets only to swap count for charge_count, matching the
        // column GetStacks uses.
        if (supplyType == def.SupplyType.ticket)
        {
            query = string.Format(
            "select trn_{0}_stack.id, trn_{0}_stack.mst_{0}_id, trn_{0}_stack.charge_count, mst_{0}.name from trn_{0}_stack\n" +
            "  join mst_{0} on trn_{0}_stack.mst_{0}_id=mst_{0}.id\n" +
            "  where mst_{0}.id={1};", supplyType.ToString(), mst_id);
        }

        DataTable dt;
        var succeeded = SqliteManager.ExecuteQuery(query, out dt);
        if (!succeeded)
        {
            return null;
        }
        else
        {
            if (dt.Rows.Count == 0)
                return null;

            // Only the first row is used, even if several stacks share the master id.
            DataRow row = dt.Rows[0];
            switch (supplyType)
            {
                case def.SupplyType.jewel:
                    {
                        Jewel jewel = new Jewel(row);
                        return jewel;
                    }
                case def.SupplyType.seed:
                    {
                        Seed seed = new Seed(row);
                        return seed;
                    }
                case def.SupplyType.training_stone:
                    {
                        TrainingStone trainingStone = new TrainingStone(row);
                        return trainingStone;
                    }
                case def.SupplyType.ticket:
                    {
                        Ticket ticket = new Ticket(row);
                        return ticket;
                    }
                default:
                    break;
            }
            return null;
        }
    }
    /// <summary>
    /// Unlike GetStacks, this selects the master's kind and value_1 to value_5 columns as well, and
    /// filters on the integer value of kind, so normal compares against
    /// (int)TrainingStoneKind.normal.
    /// </summary>
    public static List<TrainingStone> GetTrainingStoneStacks(def.TrainingStoneKind kind = def.TrainingStoneKind.normal)
    {
        string query = string.Format(
@"
select trn_training_stone_stack.id, trn_training_stone_stack.mst_training_stone_id, trn_training_stone_stack.count,
mst_training_stone.name, mst_training_stone.kind, mst_training_stone.value_1, mst_training_stone.value_2,
mst_training_stone.value_3, mst_training_stone.value_4, mst_training_stone.value_5
from trn_training_stone_stack join mst_training_stone
on trn_training_stone_stack.mst_training_stone_id = mst_training_stone.id
where mst_training_stone.kind = {0};", (int)kind);
        List<TrainingStone> trainingStone_list = new List<TrainingStone>();

        DataTable dt;
        var succeeded = SqliteManager.ExecuteQuery(query, out dt);
        if (succeeded)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                TrainingStone trainingStone = new TrainingStone(dt.Rows[i]);
                trainingStone_list.Add(trainingStone);
            }
        }
        return trainingStone_list;
    }

    /// <summary>
    /// Each *Master lookup returns null both when the query fails and when no row has that id, and
    /// otherwise wraps the first row.
    /// </summary>
    public static mst.mst_Jewel GetJewelMaster(int id)
    {
        string query = string.Format(
            "select * from mst_jewel where id = {0};", id);
        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt) || dt.Rows.Count == 0)
        {
            return null;
        }

        return new mst.mst_Jewel(dt.Rows[0]);
    }

    public static mst.mst_Seed GetSeedMaster(int id)
    {
        string query = string.Format(
            "select * from mst_seed where id = {0};", id);
        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt) || dt.Rows.Count == 0)
        {
            return null;
        }

        return new mst.mst_Seed(dt.Rows[0]);
    }

    public static mst.mst_TrainingStone GetTrainingStoneMaster(int id)
    {
        string query = string.Format(
            "select * from mst_training_stone where id = {0};", id);
        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt) || dt.Rows.Count == 0)
        {
            return null;
        }

        return new mst.mst_TrainingStone(dt.Rows[0]);
    }

    /// <summary>
    /// Builds a Ticket from the master row alone, with no stack data joined in.
    /// </summary>
    public static Ticket GetTicketMaster(int id)
    {
        string query = string.Format(
            "select * from mst_ticket where id={0};", id);
        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt) || dt.Rows.Count == 0)
        {
            return null;
        }

        return new Ticket(dt.Rows[0]);
    }

    /// <summary>
    /// The subquery always yields one row, because count(*) aggregates even over zero rows. For
    /// mst_id 7 with no stack, tb1 is (7, 0), so the join still returns the ticket master with
    /// charge_count 0. Null comes back only when the query fails or no mst_ticket row has that id.
    /// </summary>
    public static Ticket GetTicketStack(int mst_id)
    {
        string query = string.Format(
            "\r\n" +
"select * from mst_ticket\r\n" +
"  join\r\n" +
"    (select {0} as mst_ticket_id,\r\n" +
"      (case when count(*)=0 then 0 else charge_count end) as charge_count \r\n" +
"    from trn_ticket_stack where mst_ticket_id={0}) as tb1\r\n" +
"  on mst_ticket.id=tb1.mst_ticket_id;", mst_id);
        DataTable dt;
        if (!SqliteManager.ExecuteQuery(query, out dt))
        {
            return null;
        }

        if (dt.Rows.Count == 0)
            return null;

        return new Ticket(dt.Rows[0]);
    }
}
