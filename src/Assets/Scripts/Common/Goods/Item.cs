using UnityEngine;
using System;
using System.Data;

/// <summary>
/// アイテムデータ
/// </summary>
public class Item : Goods {

	/// <summary>
	/// 効果量
	/// </summary>
	public int effect_value;

	/// <summary>
	/// アイテムマスターID
	/// </summary>
	public int mst_item_id;

	/// <summary>
	/// 個数
	/// </summary>
	public int count;

	/// <summary>
	/// ロック中か
	/// </summary>
	[NonSerialized]
	public int isLock = 0;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Item() {
		goodsType = def.GoodsType.Item;
	}

	/// <summary>
	/// DataRowからデータを作る
	/// </summary>
	public Item( DataRow dr )
		: base( dr ) {
		// Set after base(dr), so the tag is Item whatever the base constructor assigned.
		goodsType = def.GoodsType.Item;
		if ( dr.ContainsKey( "effect_value" ) ) { effect_value = int.Parse( dr["effect_value"].ToString() ); }
		if ( dr.ContainsKey( "mst_item_id" ) ) { mst_item_id = int.Parse( dr["mst_item_id"].ToString() ); }
		if ( dr.ContainsKey( "count" ) ) { count = int.Parse( dr["count"].ToString() ); }
		// isLock is an int flag. The row overrides its initial 0 only when the column exists, and
		// NonSerialized keeps it out of serialization.
		if ( dr.ContainsKey( "isLock" ) ) { isLock = int.Parse( dr["isLock"].ToString() ); }
	}
}
