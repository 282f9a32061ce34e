/*
 * Holds one detail entry of a dungeon log: counters for battles, items, traps, deaths and abnormal
 * states on a floor, up to three monster ids, a title and up to three text ids. An instance is
 * filled either from a local database row or from a server response entry through Create.
 * InsertDatabase then writes it as a new row of local_dungeon_log_details, linked to its parent
 * log by local_dungeon_log_id.
 */
using UnityEngine;
using System;
using System.Data;

namespace local
{
[Serializable]
public class local_dungeon_log_details
{
	public int? id = null;
	public int? local_dungeon_log_id = null;

	public int? logNo = null;
	public int? floorNo=null;
	public int? battleNum=null;
	public int? itemNum=null;
	public int? trapNum=null;
	public int? deadNum=null;
	public int? abnormalNum=null;

	public int? detailType=null;

	public int monster1_id = default(int);
	public int monster2_id = default(int);
	public int monster3_id = default(int);
	public string body = default(string);
	public string title = "テストタイトルです";

	/// <summary>
	/// The text ids and flags start at 0 rather than null, so an entry whose response title has
	/// fewer than three parts still inserts 0 for the missing ids.
	/// </summary>
	public int? tx1 = 0;
	public int? tx2 = 0;
	public int? tx3 = 0;
	public int? unkownFlag1 = 0;
	public int? unkownFlag2 = 0;
	public int? unkownFlag3 = 0;
	public int? time = 0;

	public local_dungeon_log_details(DataRow dr)
	{
		if (dr.ContainsKey("id")) { id = int.Parse(dr["id"].ToString()); }
		if (dr.ContainsKey("local_dungeon_log_id")) { local_dungeon_log_id = int.Parse(dr["local_dungeon_log_id"].ToString()); }

		if (dr.ContainsKey("logNo")) { logNo = int.Parse(dr["logNo"].ToString()); }
		if (dr.ContainsKey("floorNo")) { floorNo = int.Parse(dr["floorNo"].ToString()); }
		if (dr.ContainsKey("battleNum")) { battleNum = int.Parse(dr["battleNum"].ToString()); }
		if (dr.ContainsKey("itemNum")) { itemNum = int.Parse(dr["itemNum"].ToString()); }
		if (dr.ContainsKey("trapNum")) { trapNum = int.Parse(dr["trapNum"].ToString()); }
		if (dr.ContainsKey("deadNum")) { deadNum = int.Parse(dr["deadNum"].ToString()); }
		if (dr.ContainsKey("abnormalNum")) { abnormalNum = int.Parse(dr["abnormalNum"].ToString()); }
		if (dr.ContainsKey("detailType")) { detailType = int.Parse(dr["detailType"].ToString()); }

		if (dr.ContainsKey("monster1_id")) { monster1_id = int.Parse(dr["monster1_id"].ToString()); }
		if (dr.ContainsKey("monster2_id")) { monster2_id = int.Parse(dr["monster2_id"].ToString()); }
		if (dr.ContainsKey("monster3_id")) { monster3_id = int.Parse(dr["monster3_id"].ToString()); }

		if (dr.ContainsKey("tx1")) { tx1 = int.Parse(dr["tx1"].ToString()); }
		if (dr.ContainsKey("tx2")) { tx2 = int.Parse(dr["tx2"].ToString()); }
		if (dr.ContainsKey("tx3")) { tx3 = int.Parse(dr["tx3"].ToString()); }

		if (dr.ContainsKey("title")) { title = dr["title"].ToString(); }
		if (dr.ContainsKey("body")) { body = dr["body"].ToString(); }
		if (dr.ContainsKey("unkownFlag1")) { unkownFlag1 = int.Parse(dr["unkownFlag1"].ToString()); }
		if (dr.ContainsKey("unkownFlag2")) { unkownFlag2 = int.Parse(dr["unkownFlag2"].ToString()); }
		if (dr.ContainsKey("unkownFlag3")) { unkownFlag3 = int.Parse(dr["unkownFlag3"].ToString()); }
		if (dr.ContainsKey("time")) { time = int.Parse(dr["time"].ToString()); }
	}

	/***
	 * local_dungeon_log_idと、レスポンス.LIでinstanceの初期化。
	 */
	public local_dungeon_log_details(int local_dungeon_log_id = -1, response.LI data = null)
	{
		// With the default arguments, a negative parent id or a null entry, the constructor
		// returns early and every field keeps its initializer value.
		if (local_dungeon_log_id < 0){ return; }
		if (data == null){ return; }

		Create(local_dungeon_log_id, data);
	}

	public int[] Monsters
	{
		// A new array is built on each get, so writing into it does not change monster1_id through
		// monster3_id.
		get { return new int[]{monster1_id, monster2_id, monster3_id}; }
	}

	public void Create(int local_dungeon_log_id, response.LI data)
	{
		if (data == null){ return; }

		// The parent id comes from the caller, not from the entry. The short response fields are
		// then copied onto the named counters one for one.
		this.local_dungeon_log_id = local_dungeon_log_id;
		this.logNo = data.lno;
		this.floorNo = data.fno;
		this.battleNum = data.bn;
		this.itemNum = data.@in;
		this.trapNum = data.tn;
		this.deadNum = data.dn;
		this.abnormalNum = data.ab;
		this.detailType = data.ctg;

		this.monster1_id = data.mid1;
		this.monster2_id = data.mid2;
		this.monster3_id = data.mid3;

		// title receives the text that DungeonDatabase.ReplaceLog builds from the response title
		// parts, and body is cleared.
		this.title = DungeonDatabase.ReplaceLog(data.tx.title);
		this.body = string.Empty;
		if (data.tx.title != null)
		{
			// Takes the mtid of at most the first three title parts. For example, two parts set
			// tx1 and tx2 and leave tx3 at its current value, which is 0 on a new instance.
			if (data.tx.title.Length > 0) this.tx1 = data.tx.title[0].mtid;
			if (data.tx.title.Length > 1) this.tx2 = data.tx.title[1].mtid;
			if (data.tx.title.Length > 2) this.tx3 = data.tx.title[2].mtid;
		}
		// Flags and time are reset to 0 on every Create, so reusing an instance does not carry old
		// values over.
		this.unkownFlag1 = 0;
		this.unkownFlag2 = 0;
		this.unkownFlag3 = 0;
		this.time = 0;
	}

	private static string Escape(string value)
	{
		return value == null ? null : value.Replace("'", "''");
	}

	public bool InsertDatabase()
	{
		// id is written as SQL null, leaving its value to the database side. Title and body are
		// quoted with their single quotes doubled, and the remaining values go in unquoted.
		string sql = string.Format(
			@"insert into local_dungeon_log_details(
id, local_dungeon_log_id, logNo, floorNo, battleNum,
itemNum, trapNum, deadNum, abnormalNum, detailType,
monster1_id, monster2_id, monster3_id, title, body,
tx1, tx2, tx3, unkownFlag1, unkownFlag2,
unkownFlag3, time)
values(null, {0}, {1}, {2}, {3},
{4}, {5}, {6}, {7}, {8},
{9}, {10}, {11}, '{12}', '{13}',
{14}, {15}, {16}, {17}, {18},
{19}, {20});",
	            local_dungeon_log_id,
	            logNo, floorNo, battleNum, itemNum,
				trapNum, deadNum, abnormalNum, detailType,
	            monster1_id, monster2_id, monster3_id,
				Escape(title), Escape(body),
	            tx1, tx2, tx3,
				unkownFlag1, unkownFlag2, unkownFlag3, time);

		return SqliteManager.ExecuteNonQuery(sql);
	}
}

}
