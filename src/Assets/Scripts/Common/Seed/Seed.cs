using UnityEngine;
using System.Data;

/// <summary>
/// 苗木データ
/// </summary>
public class Seed : Supply {
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Seed() {
		supplyType = def.SupplyType.seed;
	}

	/// <summary>
	/// DataRowからデータを作る
	/// </summary>
	public Seed( DataRow dr )
		: base( dr ) {
		supplyType = def.SupplyType.seed;
		// Both columns are read without ContainsKey checks, so seed rows must supply them.
		// success_percent must be a whole number.
		description = dr["description"].ToString();
		success_percent = int.Parse( dr["success_percent"].ToString() );
	}

	/// <summary>
	/// 説明
	/// </summary>
	public string description { get; set; }

	/// <summary>
	/// 成功率
	/// </summary>
	public int success_percent { get; set; }
}
