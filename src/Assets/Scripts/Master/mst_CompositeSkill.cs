/*
 * Describes one skill-combination rule that links a base skill, a material skill and a result
 * skill by id, read from a DataRow and stored in mst_composite_skill. Every column is an integer,
 * so no value is quoted or escaped.
 */
using UnityEngine;

namespace mst
{
	[System.Serializable]
	public class mst_CompositeSkill : MstBase
	{
		public		int		id;										// ID
		public		int		base_skill_id;							// 元のスキル
		public		int		material_skill_id;						// 素材のスキル
		public		int		result_skill_id;						// 結果のスキル

		/// <summary>
		/// Keys are optional: a missing one leaves its id at 0, and non-numeric text makes
		/// int.Parse throw.
		/// </summary>
		public mst_CompositeSkill(DataRow dr)
		{
			if (dr.ContainsKey("id")) {
				id = int.Parse(dr["id"].ToString());
			}
			if (dr.ContainsKey("base_skill_id")) {
				base_skill_id = int.Parse(dr["base_skill_id"].ToString());
			}
			if (dr.ContainsKey("material_skill_id")) {
				material_skill_id = int.Parse(dr["material_skill_id"].ToString());
			}
			if (dr.ContainsKey("result_skill_id")) {
				result_skill_id = int.Parse(dr["result_skill_id"].ToString());
			}
		}

		public override bool InsertDatabase()
		{
			string sql = "insert into mst_composite_skill (\nid, base_skill_id, material_skill_id, result_skill_id)\nvalues(\n" +
						id + ", " +
						base_skill_id + ", " +
						material_skill_id + ", " +
						result_skill_id + ")";
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_composite_skill (id, base_skill_id, material_skill_id, result_skill_id) values";
		}

		public override string InsertValues()
		{
			// For id 5, base 10, material 11 and result 12 this yields "(5, 10, 11, 12)", matching
			// the column order of InsertValuesInit.
			return "(" +
						id + ", " +
						base_skill_id + ", " +
						material_skill_id + ", " +
						result_skill_id + ")";
		}
	}
}
