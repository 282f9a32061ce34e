/*
 * Looks up rows of the mst_asset_bundle table through SqliteManager.ExecuteQuery and wraps them in
 * mst_AssetBundle objects. The single-row lookups return null when the query fails or nothing
 * matches, and otherwise use the first row. String names are quote-escaped before they are placed
 * in the SQL literal.
 */
using UnityEngine;
using System.Data;

public class AssetBundleDatabase : object {


	public AssetBundleDatabase(){

	}

	/// <summary>
	/// Doubles each single quote so the value can sit inside a '...' literal; for example, it's
	/// becomes it''s. A null input stays null.
	/// </summary>
	private static string EscapeSql(string value){
		return value == null ? null : value.Replace("'", "''");
	}

	public static mst.mst_AssetBundle[] GetMaster(){

		string sql = "select * from mst_asset_bundle";
		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql,out dt)) return null;
		// The array is sized to the row count, so an empty table gives a zero-length array, not
		// null.
		mst.mst_AssetBundle[] mst = new mst.mst_AssetBundle[dt.Rows.Count];
		for(int ii = 0;ii < dt.Rows.Count;ii++){
			mst[ii] = new mst.mst_AssetBundle(dt.Rows[ii]);
		}
		return mst;

	}

	public static mst.mst_AssetBundle GetMstAssetBundle(string name){

		string sql = string.Format("select * from mst_asset_bundle where name = '{0}';", EscapeSql(name));
		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql, out dt)) return null;
		if(dt.Rows.Count == 0) return null;
		return new mst.mst_AssetBundle(dt.Rows[0]);

	}

	public static mst.mst_AssetBundle GetCharaPort(int mst_character_id){

		// The name is built from the fixed prefix plus mst_character_id passed through
		// ToZeroPadding(5). It is not escaped because it comes from an int.
		string sql = string.Format("select * from mst_asset_bundle where name = '{0}';", "chara/port/chara_port_" + mst_character_id.ToZeroPadding(5));
		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql, out dt)) return null;
		if(dt.Rows.Count == 0) return null;
		return new mst.mst_AssetBundle(dt.Rows[0]);

	}

	public static mst.mst_AssetBundle GetAudio(string name){

		// The audio/ prefix is added before escaping, so the whole combined name is escaped.
		string sql = string.Format("select * from mst_asset_bundle where name = '{0}';", EscapeSql("audio/" + name));
		DataTable dt;
		if(!SqliteManager.ExecuteQuery(sql, out dt)) return null;
		if(dt.Rows.Count == 0) return null;
		return new mst.mst_AssetBundle(dt.Rows[0]);

	}

}
