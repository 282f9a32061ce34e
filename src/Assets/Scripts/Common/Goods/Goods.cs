/*
 * Base record for items that can be sold or listed in a shop: identity, names, storage type, sale
 * price and asset bundle, plus optional listing data with price, stock, purchase count and a
 * listing period kept as strings. The DataRow constructor reads each identity column only when it
 * is present, then reads the shop columns as a group when shop_id is non-null. Start_datetime and
 * End_datetime parse the stored strings on every read.
 */
using UnityEngine;
using System;
using System.Data;

/// <summary>
/// 品物
/// </summary>
public class Goods {
	public long id;
	public string name;
	public string kana;
	public int storage_type;
	public long sale_price;			// 売却額
	public int asset_bundle_id;
	public string description;

	public long shop_id;
	public long price;
	public int stock;
	public int buy_num;
	private string start_datetime;
	private string end_datetime;
	public def.GoodsType goodsType;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Goods() {
		id = 0;
		name = string.Empty;
		sale_price = 0;
		shop_id = 0;
		price = 0;
		stock = 0;
		buy_num = 0;
		// The current time is stored as text so the datetime getters can parse it back, and both
		// default to the moment of construction.
		start_datetime = DateTime.Now.ToString();
		end_datetime = DateTime.Now.ToString();
	}
	public Goods( DataRow dr ) {
		if ( dr.ContainsKey( "id" ) ) { id = long.Parse( dr["id"].ToString() ); }
		if ( dr.ContainsKey( "name" ) ) { name = dr["name"].ToString(); }
		if ( dr.ContainsKey( "kana" ) ) { kana = dr["kana"].ToString(); }
		if ( dr.ContainsKey( "storage_type" ) ) { storage_type = int.Parse( dr["storage_type"].ToString() ); }
		if ( dr.ContainsKey( "sale_price" ) ) { sale_price = long.Parse( dr["sale_price"].ToString() ); }
		if ( dr.ContainsKey( "description" ) ) { description = dr["description"].ToString(); }
		if ( dr.ContainsKey( "asset_bundle_id" ) ) { asset_bundle_id = int.Parse( dr["asset_bundle_id"].ToString() ); }

		// The shop numbers use TryParse, so an unparsable value leaves 0 instead of throwing,
		// while the date strings are kept as given and can only fail later when they are parsed.
		if ( dr["shop_id"] != null ) {
			long.TryParse( dr["shop_id"].ToString(), out shop_id );
			long.TryParse( dr["price"].ToString(), out price );
			int.TryParse( dr["stock"].ToString(), out stock );
			int.TryParse( dr["buy_num"].ToString(), out buy_num );
			start_datetime = dr["start_datetime"].ToString();
			end_datetime = dr["end_datetime"].ToString();
		}
	}

	/// <summary>
	/// 在庫開始時間
	/// </summary>
	public DateTime Start_datetime {
		// If the DataRow constructor ran without a shop_id, this string is null and DateTime.Parse
		// throws ArgumentNullException.
		get { return DateTime.Parse( start_datetime ); }
	}

	/// <summary>
	/// 在庫終了時間
	/// </summary>
	public DateTime End_datetime {
		get { return DateTime.Parse( end_datetime ); }
	}
}
