/*
 * Describes one purchasable RG pack: name, price, the paid and free RG it grants, and a product id
 * for each store. The DataRow constructor requires every column and copies the single product_id
 * column into all three store ids, so for rows read this way they always match; the private
 * setters fix all values after construction.
 */
using UnityEngine;
using System.Data;

public class Purchase {	
	public Purchase() {
		set_name = string.Empty;
		price = 0;
		charge_rg = 0;
		free_rg = 0;
		UnityProductId = string.Empty;
		AppleProductId = string.Empty;
		GooglePlayProductId = string.Empty;
	}
	public Purchase( DataRow dr ) {
		set_name = dr["set_name"].ToString();
		price = int.Parse( dr["price"].ToString() );
		charge_rg = int.Parse( dr["charge_rg"].ToString() );
		free_rg = int.Parse( dr["free_rg"].ToString() );
		UnityProductId = dr["product_id"].ToString();
		AppleProductId = dr["product_id"].ToString();
		GooglePlayProductId = dr["product_id"].ToString();
	}
	
	public string set_name { get; private set; }    // パック名
	public int price { get; private set; }    // 金額
	public int charge_rg { get; private set; }    // 有償RG
	public int free_rg { get; private set; }    // 無償RG
	public string UnityProductId { get; private set; }    //Unity
	public string AppleProductId { get; private set; }    //AppStore
	public string GooglePlayProductId { get; private set; }   // GooglePlay
}
