/*
 * Builds a class skill from a joined row. Name, effect, rank and the resulting composite skill id
 * are each copied only when their column exists. Absent numbers stay 0 and absent strings stay
 * null.
 */
using System.Data;

namespace common
{
	/// <summary>
	/// クラススキル (mst_class_skill と mst_composite_skill の結合)
	/// </summary>
	public class ClassSkill
	{
		public string name;
		public string effect;
		public int rank;
		public int result_skill_id;			// 合成後のスキルID

		public ClassSkill(DataRow dr)
		{
			if (dr.ContainsKey("name")) { name = dr["name"].ToString(); }
			if (dr.ContainsKey("effect")) { effect = dr["effect"].ToString(); }
			if (dr.ContainsKey("rank")) { rank = int.Parse(dr["rank"].ToString()); }
			if (dr.ContainsKey("result_skill_id")) { result_skill_id = int.Parse(dr["result_skill_id"].ToString()); }
		}
	}
}
