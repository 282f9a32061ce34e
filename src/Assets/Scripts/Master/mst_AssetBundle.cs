/*
 * Asset bundle master row, read from a keyed row and written back as insert SQL like the other
 * masters. The stored hash and CRC text is exposed as Hash128 and uint. Hash is parsed again on
 * each access, and CRC uses uint.Parse, which throws on empty or non-numeric text.
 */
using UnityEngine;

namespace mst
{
	[System.Serializable]
	public class mst_AssetBundle : MstBase
	{
		public		int		id;										// ID
		public		string	name;									// アセットバンドル名 (例: icon/icon)
		[SerializeField]
		private		string	hash;									// ハッシュ (Hash128 の文字列)
		[SerializeField]
		private		string	crc;									// CRC

		public mst_AssetBundle(DataRow dr)
		{
			if (dr.ContainsKey("id")) {
				id = int.Parse(dr["id"].ToString());
			}
			if (dr.ContainsKey("name")) {
				name = dr["name"].ToString();
			}
			if (dr.ContainsKey("hash")) {
				hash = dr["hash"].ToString();
			}
			if (dr.ContainsKey("crc")) {
				crc = dr["crc"].ToString();
			}
		}

		public Hash128 Hash
		{
			// The loading coroutine passes this value to Caching.IsVersionCached.
			get { return Hash128.Parse(hash); }
		}

		public uint CRC
		{
			get { return uint.Parse(crc); }
		}

		public override bool InsertDatabase()
		{
			string sql = "insert into mst_asset_bundle (\nid, name, hash, crc)\nvalues(\n" +
						id + ", '" +
						SqlText.Escape(name) + "', '" +
						SqlText.Escape(hash) + "', '" +
						SqlText.Escape(crc) + "')";
			return SqliteManager.ExecuteNonQuery(sql);
		}

		public override string InsertValuesInit()
		{
			return "insert into mst_asset_bundle (id, name, hash, crc) values";
		}

		public override string InsertValues()
		{
			return "(" +
						id + ", '" +
						SqlText.Escape(name) + "', '" +
						SqlText.Escape(hash) + "', '" +
						SqlText.Escape(crc) + "')";
		}
	}
}
