/*
 * Ticket supply: extends Supply with a ticket master id and separate paid and free counts, each
 * read only when the column is present. Count adds the two, so 2 paid plus 3 free gives 5. It is
 * separate from the inherited count property, which the Supply constructor reads from its own
 * count column.
 */
using UnityEngine;
using System.Data;

/// <summary>
/// チケットデータ
/// </summary>
public class Ticket : Supply {
	public int mst_ticket_id;

	public int charge_count;

	public int free_count;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Ticket() {
		supplyType = def.SupplyType.ticket;
	}

	/// <summary>
	/// DataRowからデータを作る
	/// </summary>
	public Ticket( DataRow dr )
		: base( dr ) {
		supplyType = def.SupplyType.ticket;
		if ( dr.ContainsKey( "mst_ticket_id" ) ) { mst_ticket_id = int.Parse( dr["mst_ticket_id"].ToString() ); }
		if ( dr.ContainsKey( "charge_count" ) ) { charge_count = int.Parse( dr["charge_count"].ToString() ); }
		if ( dr.ContainsKey( "free_count" ) ) { free_count = int.Parse( dr["free_count"].ToString() ); }
	}

	/// <summary>
	/// 個数
	/// </summary>
	public int Count {
		get { return charge_count + free_count; }
	}
}
