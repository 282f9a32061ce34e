/*
 * Holds one jewel master row that points to an enchantment through mst_enchant_id, read from a
 * DataRow and written to mst_jewel either alone or in a batch.
 */
using UnityEngine;

namespace mst
{
	[System.Serializable]
	public class mst_Jewel : MstBase
	{
		public		int		id;										// ID
		public		string	name;									// 名前
		public		int		mst_enchant_id;							// エンチャント
		public		string	description;							// 説明文

		/// <summary>
		/// A missing key leaves its field at 0 or null, and a non-integer id or mst_enchant_id
		/// makes int.Parse throw.
		/// </summary>
		public mst_Jewel(DataRow dr)
		{
			if (dr.ContainsKey("id")) {
				id = int.Parse(dr["id"].ToString());
			}
			if (dr.ContainsKey("name")) {
				name = dr["name"].ToString();
			}
			if (dr.ContainsKey("mst_enchant_id")) {
				mst_enchant_id = int.Parse(dr["mst_enchant_id"].ToString());
			}
			if (dr.ContainsKey("description")) {
				description = dr["description"].ToString();
			}
		}

		public override bool InsertDatabase()
		{
			string sql = "insert into mst_jewel (\nid, name, mst_enchant_id, description)\nvalues(\n" +
						id + ", '" +
						SqlText.Escape(name) + "', " +
						mst_enchant_id + ", '" +
						SqlText.Escape(description) + "')";
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_jewel (id, name, mst_enchant_id, description) values";
		}

		public override string InsertValues()
		{
			// For id 4 and enchantment 9 the tuple reads "(4, '<name>', 9, '<description>')", with
			// both texts escaped.
			return "(" +
						id + ", '" +
						SqlText.Escape(name) + "', " +
						mst_enchant_id + ", '" +
						SqlText.Escape(description) + "')";
		}
	}
}
