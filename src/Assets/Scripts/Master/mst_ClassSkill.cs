/*
 * Holds one class-skill master row, filled from a DataRow and written to the mst_class_skill
 * SQLite table either alone through InsertDatabase or as one tuple of a batch built from
 * InsertValuesInit plus InsertValues. Text columns go through SqlText.Escape and single quotes,
 * while numbers are appended as they are.
 */
using UnityEngine;

namespace mst
{
	[System.Serializable]
	public class mst_ClassSkill : MstBase
	{
		public		int		id;										// ID
		public		string	name;									// 名前
		public		int		rank;									// ランク(1～)
		public		int		kind;									// 種別
		public		string	effect;									// 効果

		/// <summary>
		/// A key absent from the row leaves its field at 0 or null, and a present value that is not
		/// an integer makes int.Parse throw.
		/// </summary>
		public mst_ClassSkill(DataRow dr)
		{
			if (dr.ContainsKey("id")) {
				id = int.Parse(dr["id"].ToString());
			}
			if (dr.ContainsKey("name")) {
				name = dr["name"].ToString();
			}
			if (dr.ContainsKey("rank")) {
				rank = int.Parse(dr["rank"].ToString());
			}
			if (dr.ContainsKey("kind")) {
				kind = int.Parse(dr["kind"].ToString());
			}
			if (dr.ContainsKey("effect")) {
				effect = dr["effect"].ToString();
			}
		}

		public override bool InsertDatabase()
		{
			string sql = "insert into mst_class_skill (\nid, name, rank, kind, effect)\nvalues(\n" +
						id + ", '" +
						SqlText.Escape(name) + "', " +
						rank + ", " +
						kind + ", '" +
						SqlText.Escape(effect) + "')";
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_class_skill (id, name, rank, kind, effect) values";
		}

		public override string InsertValues()
		{
			return "(" +
						id + ", '" +
						SqlText.Escape(name) + "', " +
						rank + ", " +
						kind + ", '" +
						SqlText.Escape(effect) + "')";
		}
	}
}
