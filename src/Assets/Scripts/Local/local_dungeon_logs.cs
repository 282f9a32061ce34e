/*
 * Represents one dungeon run log: the party and dungeon, the start, end and d dates, the log
 * length in seconds, a result rank and a reason number. Create fills it from a dungeon start
 * response plus the party and dungeon currently selected in GameManager.instance. InsertDatabase
 * writes it as a new row of local_dungeon_logs.
 */
using UnityEngine;
using System;
using System.Data;

namespace local
{
[Serializable]
public class local_dungeon_logs
{
	public int id;
	/// <summary>
	/// The party id and the three dates are kept as the text received and are parsed only when read
	/// through the properties below.
	/// </summary>
	[SerializeField]
	private string trn_party_id;
	public int mst_dungeon_id;
	[SerializeField]
	private string startDate;
	[SerializeField]
	private string endDate;
	[SerializeField]
	private string ddate;
	public int logSeconds;
	public string result_rank;
	public int reason_no;

	public local_dungeon_logs(DataRow dr)
	{
		if (dr.ContainsKey("id")) { id = int.Parse(dr["id"].ToString()); }
		if (dr.ContainsKey("trn_party_id")) { trn_party_id = dr["trn_party_id"].ToString(); }
		if (dr.ContainsKey("mst_dungeon_id")) { mst_dungeon_id = int.Parse(dr["mst_dungeon_id"].ToString()); }
		if (dr.ContainsKey("startDate")) { startDate = dr["startDate"].ToString(); }
		if (dr.ContainsKey("endDate")) { endDate = dr["endDate"].ToString(); }
		if (dr.ContainsKey("ddate")) { ddate = dr["ddate"].ToString(); }
		if (dr.ContainsKey("logSeconds")) { logSeconds = int.Parse(dr["logSeconds"].ToString()); }
		if (dr.ContainsKey("result_rank")) { result_rank = dr["result_rank"].ToString(); }
		if (dr.ContainsKey("reason_no")) { reason_no = int.Parse(dr["reason_no"].ToString()); }
	}

	public local_dungeon_logs(response.response_DungeonStart data = null)
	{
        if (data == null){ return; }
        Create(data);
	}

	public long Trn_party_id { get { return long.Parse(trn_party_id); } }
	/// <summary>
	/// Each get parses the stored text again, so a null or unreadable date throws.
	/// </summary>
	public DateTime StartDate { get { return DateTime.Parse(startDate); } }
	public DateTime EndDate { get { return DateTime.Parse(endDate); } }
	public DateTime Ddate { get { return DateTime.Parse(ddate); } }
	
	public void Create(response.response_DungeonStart data)
	{
		// Party and dungeon come from the shared selection in GameManager.instance, so Create must
		// run while that selection still names this run.
		this.trn_party_id = GameManager.instance.selectPartyID.ToString();
		this.mst_dungeon_id = GameManager.instance.selectDungeonID;
		this.startDate = data.GetDungeonLog.sdate;
		this.endDate = data.GetDungeonLog.edate;
		this.ddate = data.GetDungeonLog.ddate;
		this.logSeconds = data.GetDungeonLog.log_seconds;
		result_rank = data.Rank;
		// The reason number is always set to 1 here.
		reason_no = 1;
	}

	private static string Escape(string value)
	{
		return value == null ? null : value.Replace("'", "''");
	}

	public bool InsertDatabase()
	{
		string sql = string.Format(
			@"insert into local_dungeon_logs(
				id, trn_party_id, mst_dungeon_id, startDate, endDate,
				ddate, logSeconds, result_rank, reason_no)
				values(null, {0}, {1}, '{2}', '{3}',
				'{4}', {5}, '{6}', {7});",
	                           Trn_party_id,
	                           mst_dungeon_id,
	                           Escape(startDate),
	                           Escape(endDate),
				Escape(ddate), logSeconds, Escape(result_rank), reason_no);

		return SqliteManager.ExecuteNonQuery(sql);
	}
}

}
