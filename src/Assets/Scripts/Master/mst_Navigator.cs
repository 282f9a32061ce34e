/*
 * Holds one navigator master row with an id, a name and an image string, read from a DataRow and
 * written to mst_navigator either alone or as a batch tuple.
 */
using UnityEngine;

namespace mst
{
	[System.Serializable]
	public class mst_Navigator : MstBase
	{
		public		int		id;										// ID
		public		string	name;									// 名前
		public		string	image;									// 画像(キャラクターID)

		/// <summary>
		/// Only id is parsed, while name and image are copied as text. Keys missing from the row
		/// leave their fields at their defaults.
		/// </summary>
		public mst_Navigator(DataRow dr)
		{
			if (dr.ContainsKey("id")) {
				id = int.Parse(dr["id"].ToString());
			}
			if (dr.ContainsKey("name")) {
				name = dr["name"].ToString();
			}
			if (dr.ContainsKey("image")) {
				image = dr["image"].ToString();
			}
		}

		public override bool InsertDatabase()
		{
			string sql = "insert into mst_navigator (\nid, name, image)\nvalues(\n" +
						id + ", '" +
						SqlText.Escape(name) + "', '" +
						SqlText.Escape(image) + "')";
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_navigator (id, name, image) values";
		}

		public override string InsertValues()
		{
			return "(" +
						id + ", '" +
						SqlText.Escape(name) + "', '" +
						SqlText.Escape(image) + "')";
		}
	}
}
