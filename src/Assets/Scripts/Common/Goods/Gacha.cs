/*
 * Describes one summon series read from a DataRow: name, series id, sale period, payment type and
 * its cost. The cost field use_point is filled from a different column depending on pay_type, so
 * pay_type has to be parsed before the switch runs.
 */
using UnityEngine;
using System;
using System.Data;

public class Gacha {
	public string name;
	public int mst_summon_series_id;
	public DateTime start_date;
	public DateTime end_date;
	public def.GachaPayType pay_type;
	public int mst_ticket_id;
	public int use_point;

	public Gacha() {
		name = String.Empty;
		mst_summon_series_id = 0;
		start_date = DateTime.Now;
		end_date = DateTime.Now;
		pay_type = def.GachaPayType.Free;
		mst_ticket_id = 0;
		use_point = 0;
	}

	public Gacha( DataRow dr ) {
		if ( dr.ContainsKey( "name" ) ) { name = dr["name"].ToString(); }
		if ( dr.ContainsKey( "id" ) ) { mst_summon_series_id = int.Parse( dr["id"].ToString() ); }
		// If a date column is missing, the date stays at DateTime.MinValue here, unlike the
		// parameterless constructor, which uses the current time.
		if ( dr.ContainsKey( "start_date" ) ) { start_date = DateTime.Parse( dr["start_date"].ToString() ); }
		if ( dr.ContainsKey( "end_date" ) ) { end_date = DateTime.Parse( dr["end_date"].ToString() ); }
		if ( dr.ContainsKey( "pay_type" ) ) { pay_type = (def.GachaPayType)( int.Parse( dr["pay_type"].ToString() ) ); }
		if ( dr.ContainsKey( "mst_ticket_id" ) ) { mst_ticket_id = int.Parse( dr["mst_ticket_id"].ToString() ); }
		// Free and any unlisted pay type cost 0, and point and RG series read use_point. Ticket
		// series store use_ticket_count in the same field, so for them use_point holds a ticket
		// count.
		switch ( pay_type ) {
			case def.GachaPayType.Free:
			default:
				use_point = 0;
				break;
			case def.GachaPayType.AdventurePoint:
			case def.GachaPayType.RG:
				if ( dr.ContainsKey( "use_point" ) ) { use_point = int.Parse( dr["use_point"].ToString() ); }
				break;
			case def.GachaPayType.Ticket:
				if ( dr.ContainsKey( "use_ticket_count" ) ) { use_point = int.Parse( dr["use_ticket_count"].ToString() ); }
				break;
				
		}
	}
}
