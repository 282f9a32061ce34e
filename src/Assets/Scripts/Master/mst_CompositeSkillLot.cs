/*
 * Holds one success-rate row, keyed by the ranks of the base, material and result skills, and
 * writes it to mst_composite_skill_lot either singly or as one batch tuple.
 */
using UnityEngine;
using System.Globalization;

namespace mst
{
	[System.Serializable]
	public class mst_CompositeSkillLot : MstBase
	{
		public		int		id;										// ID
		public		int		base_rank;								// 元のスキルのランク
		public		int		material_rank;							// 素材のスキルのランク
		public		int		result_rank;							// 結果のスキルのランク
		public		float	success_percent;						// 成功率

		public override bool InsertDatabase()
		{
			// InvariantCulture keeps the decimal point a dot on any device locale, so 0.25f
			// becomes "0.25" and not "0,25", which SQL would read as two separate values.
			string sql = "insert into mst_composite_skill_lot (\nid, base_rank, material_rank, result_rank, success_percent)\nvalues(\n" +
						id + ", " +
						base_rank + ", " +
						material_rank + ", " +
						result_rank + ", " +
						success_percent.ToString(CultureInfo.InvariantCulture) + ")";
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_composite_skill_lot (id, base_rank, material_rank, result_rank, success_percent) values";
		}

		public override string InsertValues()
		{
			return "(" +
						id + ", " +
						base_rank + ", " +
						material_rank + ", " +
						result_rank + ", " +
						success_percent.ToString(CultureInfo.InvariantCulture) + ")";
		}
	}
}
