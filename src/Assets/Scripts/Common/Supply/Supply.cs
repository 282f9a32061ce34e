using UnityEngine;
using System.Data;

/// <summary>
/// 補充品
/// </summary>
public class Supply {

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Supply() {
		id = 0;
		count = 0;
	}

	/// <summary>
	/// DataRowからデータを作る
	/// </summary>
	public Supply( DataRow dr ) {
		// id and name are required columns. count is optional and stays 0 when absent.
		id = long.Parse( dr["id"].ToString() );
		name = dr["name"].ToString();
		if ( dr.ContainsKey( "count" ) ) { count = int.Parse( dr["count"].ToString() ); }
	}

	/// <summary>
	/// ID
	/// </summary>
	public long id { get; set; }

	/// <summary>
	/// 名前
	/// </summary>
	public string name { get; set; }

	/// <summary>
	/// 個数
	/// </summary>
	public int count { get; set; }

	/// <summary>
	/// 補充品種別
	/// </summary>
	public def.SupplyType supplyType;
}
