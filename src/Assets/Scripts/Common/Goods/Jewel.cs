using UnityEngine;
using System.Data;

/// <summary>
/// 珠データ
/// </summary>
public class Jewel : Supply {

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Jewel() {
		supplyType = def.SupplyType.jewel;
	}

	/// <summary>
	/// DataRowからデータを作る
	/// </summary>
	public Jewel( DataRow dr ) : base( dr ) {
		supplyType = def.SupplyType.jewel;
		// Unlike most columns, this one is read without a ContainsKey check, so every jewel row
		// must carry an integer mst_jewel_id.
		mst_jewel_id = int.Parse( dr["mst_jewel_id"].ToString() );
	}

	public int mst_jewel_id { get; set; }
}
