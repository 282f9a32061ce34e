/*
 * Holds one royal shop listing from a DataRow: set name, item master id and quantity, RG price,
 * category, stock, sort order, icon, purchase count and a sale period. Columns are read only when
 * they are present, and the sale period is kept as raw strings that Start_datetime and
 * End_datetime parse on every read.
 */
using UnityEngine;
using System.Data;

namespace common {
	public class RoyalShop {
		public int id;
		public string set_name;
		[SerializeField]
		private string start_datetime;
		[SerializeField]
		private string end_datetime;
		public int mst_id;
		public int quantity;
		public int price_rg;
		public string description;
		public int category;
		public int adventure_point_flg;
		public int stock;
		public int sort;
		public int icon;
		
		public int buy_num;
		public RoyalShop( DataRow dr ) {
			if ( dr.ContainsKey( "id" ) ) { id = int.Parse( dr["id"].ToString() ); }
			if ( dr.ContainsKey( "set_name" ) ) { set_name = dr["set_name"].ToString(); }
			if ( dr.ContainsKey( "start_datetime" ) ) { start_datetime = dr["start_datetime"].ToString(); }
			if ( dr.ContainsKey( "end_datetime" ) ) { end_datetime = dr["end_datetime"].ToString(); }
			if ( dr.ContainsKey( "mst_id" ) ) { mst_id = int.Parse( dr["mst_id"].ToString() ); }
			if ( dr.ContainsKey( "quantity" ) ) { quantity = int.Parse( dr["quantity"].ToString() ); }
			if ( dr.ContainsKey( "price_rg" ) ) { price_rg = int.Parse( dr["price_rg"].ToString() ); }
			if ( dr.ContainsKey( "description" ) ) { description = dr["description"].ToString(); }
			if ( dr.ContainsKey( "category" ) ) { category = int.Parse( dr["category"].ToString() ); }
			if ( dr.ContainsKey( "adventure_point_flg" ) ) { adventure_point_flg = int.Parse( dr["adventure_point_flg"].ToString() ); }
			if ( dr.ContainsKey( "stock" ) ) { stock = int.Parse( dr["stock"].ToString() ); }
			if ( dr.ContainsKey( "sort" ) ) { sort = int.Parse( dr["sort"].ToString() ); }
			if ( dr.ContainsKey( "icon" ) ) { icon = int.Parse( dr["icon"].ToString() ); }
			if ( dr.ContainsKey( "buy_num" ) ) { buy_num = int.Parse( dr["buy_num"].ToString() ); }
		}
		
		public System.DateTime Start_datetime {
			// If the row had no start_datetime column, the string is null and DateTime.Parse
			// throws ArgumentNullException; a format it cannot read throws FormatException.
			get { return System.DateTime.Parse( start_datetime ); }
		}
		
		public System.DateTime End_datetime {
			get { return System.DateTime.Parse( end_datetime ); }
		}
	}
}
