/*
 * Training stone supply: extends Supply with a stone master id, a kind and five generic values.
 * Both constructors tag supplyType as training_stone. The DataRow constructor lets Supply read id,
 * name and count first, then parses each extra column only when the row has it, leaving missing
 * ones at 0.
 */
using UnityEngine;
using System.Data;

public class TrainingStone : Supply {
	public int mst_training_stone_id;
	
	public int kind;
	
	public int value_1;
	
	public int value_2;
	
	public int value_3;
	
	public int value_4;
	
	public int value_5;

	public TrainingStone() {
		supplyType = def.SupplyType.training_stone;
	}

	/// <summary>
	/// DataRowから作る
	/// </summary>
	public TrainingStone( DataRow dr ) : base( dr ) {
		supplyType = def.SupplyType.training_stone;
		if ( dr.ContainsKey( "mst_training_stone_id" ) ) { mst_training_stone_id = int.Parse( dr["mst_training_stone_id"].ToString() ); }
		if ( dr.ContainsKey( "kind" ) ) { kind = int.Parse( dr["kind"].ToString() ); }
		if ( dr.ContainsKey( "value_1" ) ) { value_1 = int.Parse( dr["value_1"].ToString() ); }
		if ( dr.ContainsKey( "value_2" ) ) { value_2 = int.Parse( dr["value_2"].ToString() ); }
		if ( dr.ContainsKey( "value_3" ) ) { value_3 = int.Parse( dr["value_3"].ToString() ); }
		if ( dr.ContainsKey( "value_4" ) ) { value_4 = int.Parse( dr["value_4"].ToString() ); }
		if ( dr.ContainsKey( "value_5" ) ) { value_5 = int.Parse( dr["value_5"].ToString() ); }
	}

}
