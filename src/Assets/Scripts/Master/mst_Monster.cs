/*
 * Holds one monster master row with an id, a name and an image name, read from a DataRow and
 * written to mst_monster.
 */
using UnityEngine;

namespace mst
{
	[System.Serializable]
	public class mst_Monster : MstBase
	{
		public		int		id;										// ID
		public		string	name;									// 名前
		public		string	image_name;								// 画像名

		public mst_Monster(DataRow dr)
		{
			if (dr.ContainsKey("id")) {
				id = int.Parse(dr["id"].ToString());
			}
			if (dr.ContainsKey("name")) {
				name = dr["name"].ToString();
			}
			if (dr.ContainsKey("image_name")) {
				image_name = dr["image_name"].ToString();
			}
		}

		public override bool InsertDatabase()
		{
			// Both strings are escaped and quoted. An absent name or image_name key leaves that
			// field null when SqlText.Escape receives it. InsertValues uses the same column order.
			string sql = "insert into mst_monster (\nid, name, image_name)\nvalues(\n" +
						id + ", '" +
						SqlText.Escape(name) + "', '" +
						SqlText.Escape(image_name) + "')";
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_monster (id, name, image_name) values";
		}

		public override string InsertValues()
		{
			return "(" +
						id + ", '" +
						SqlText.Escape(name) + "', '" +
						SqlText.Escape(image_name) + "')";
		}
	}
}
