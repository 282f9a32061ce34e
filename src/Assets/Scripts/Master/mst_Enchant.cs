/*
 * Holds one enchantment definition with an id, a name and a description, read from a DataRow and
 * written to mst_enchant.
 */
using UnityEngine;

namespace mst
{
	[System.Serializable]
	public class mst_Enchant : MstBase
	{
		public		int		id;										// ID
		public		string	name;									// 名前
		public		string	description;							// 説明文

		/// <summary>
		/// Only id is parsed. A missing key leaves id at 0 and leaves the two strings null.
		/// </summary>
		public mst_Enchant(DataRow dr)
		{
			if (dr.ContainsKey("id")) {
				id = int.Parse(dr["id"].ToString());
			}
			if (dr.ContainsKey("name")) {
				name = dr["name"].ToString();
			}
			if (dr.ContainsKey("description")) {
				description = dr["description"].ToString();
			}
		}

		public override bool InsertDatabase()
		{
			// Both text columns go through SqlText.Escape and single quotes, in the same order
			// that InsertValuesInit names them.
			string sql = "insert into mst_enchant (\nid, name, description)\nvalues(\n" +
						id + ", '" +
						SqlText.Escape(name) + "', '" +
						SqlText.Escape(description) + "')";
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_enchant (id, name, description) values";
		}

		public override string InsertValues()
		{
			return "(" +
						id + ", '" +
						SqlText.Escape(name) + "', '" +
						SqlText.Escape(description) + "')";
		}
	}
}
