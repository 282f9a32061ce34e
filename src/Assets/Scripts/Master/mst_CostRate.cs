/*
 * Holds one cost row made of a type, a rarity, a multiplier and a flat cost, read from a DataRow
 * and written to mst_cost_rate.
 */
using UnityEngine;
using System.Globalization;

namespace mst
{
	[System.Serializable]
	public class mst_CostRate : MstBase
	{
		public		int		id;										// ID
		public		int		type;									// 種別(1=治療、2=蘇生)
		public		int		rare;									// レア度
		public		float	rate;									// 費用の倍率
		public		int		cost;									// 費用

		/// <summary>
		/// Each key is optional, and an absent one leaves its field at 0. Numeric text that cannot
		/// be read makes int.Parse or float.Parse throw.
		/// </summary>
		public mst_CostRate(DataRow dr)
		{
			if (dr.ContainsKey("id")) {
				id = int.Parse(dr["id"].ToString());
			}
			if (dr.ContainsKey("type")) {
				type = int.Parse(dr["type"].ToString());
			}
			if (dr.ContainsKey("rare")) {
				rare = int.Parse(dr["rare"].ToString());
			}
			if (dr.ContainsKey("rate")) {
				rate = float.Parse(dr["rate"].ToString());
			}
			if (dr.ContainsKey("cost")) {
				cost = int.Parse(dr["cost"].ToString());
			}
		}

		public override bool InsertDatabase()
		{
			// rate is written with InvariantCulture, so 1.5f appears as "1.5" whatever the device
			// locale. InsertValues keeps the same five-column order as InsertValuesInit.
			string sql = "insert into mst_cost_rate (\nid, type, rare, rate, cost)\nvalues(\n" +
						id + ", " +
						type + ", " +
						rare + ", " +
						rate.ToString(CultureInfo.InvariantCulture) + ", " +
						cost + ")";
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_cost_rate (id, type, rare, rate, cost) values";
		}

		public override string InsertValues()
		{
			return "(" +
						id + ", " +
						type + ", " +
						rare + ", " +
						rate.ToString(CultureInfo.InvariantCulture) + ", " +
						cost + ")";
		}
	}
}
