/*
 * Holds the per-level row of required experience plus healing and revive costs, stored in
 * mst_level and keyed by level rather than by an id.
 */
using UnityEngine;

namespace mst
{
	[System.Serializable]
	public class mst_Level : MstBase
	{
		public		int		level;									// レベル
		/// <summary>
		/// The required experience is kept as raw text and exposed only through Exp. It is written
		/// to SQL as a quoted, escaped string rather than as a number.
		/// </summary>
		[SerializeField]
		private		string	exp;									// 必要経験値
		public		int		abnormal_cost;							// 治療の費用
		public		int		revive_cost;							// 蘇生の費用

		public mst_Level(DataRow dr)
		{
			if (dr.ContainsKey("level")) {
				level = int.Parse(dr["level"].ToString());
			}
			if (dr.ContainsKey("exp")) {
				exp = dr["exp"].ToString();
			}
			if (dr.ContainsKey("abnormal_cost")) {
				abnormal_cost = int.Parse(dr["abnormal_cost"].ToString());
			}
			if (dr.ContainsKey("revive_cost")) {
				revive_cost = int.Parse(dr["revive_cost"].ToString());
			}
		}

		public int Exp
		{
			// Parses on every read, so a null or non-numeric value throws each time Exp is used,
			// and a value above int.MaxValue throws OverflowException.
			get { return int.Parse(exp); }
		}

		public override bool InsertDatabase()
		{
			string sql = "insert into mst_level (\nlevel, exp, abnormal_cost, revive_cost)\nvalues(\n" +
						level + ", '" +
						SqlText.Escape(exp) + "', " +
						abnormal_cost + ", " +
						revive_cost + ")";
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_level (level, exp, abnormal_cost, revive_cost) values";
		}

		public override string InsertValues()
		{
			return "(" +
						level + ", '" +
						SqlText.Escape(exp) + "', " +
						abnormal_cost + ", " +
						revive_cost + ")";
		}
	}
}
