/*
 * Armor equipment: extends Equipment with armor type, category, training cap, physical and magic
 * defense, evasion, own and hostile organization and thought codes, and the armor master id. Both
 * constructors set goodsType to Guard. The DataRow constructor first runs the Goods and Equipment
 * parsing, then reads each armor column only when the row has it, leaving missing ones at 0.
 */
using UnityEngine;
using System.Data;

public class Guard : Equipment {

	/// <summary>
	/// 防具種別
	/// </summary>
	public int type;

	/// <summary>
	/// 魂カテゴリ
	/// </summary>
	public int category;

	/// <summary>
	/// 強化最大値
	/// </summary>
	public int max_training_value;

	/// <summary>
	/// 物理防御力
	/// </summary>
	public int physical_defense;

	/// <summary>
	/// 魔法防御力
	/// </summary>
	public int magic_defense;

	/// <summary>
	/// 回避率
	/// </summary>
	public int evasion_rate;

	/// <summary>
	/// 自属主義コード
	/// </summary>
	public int self_organization_id;

	/// <summary>
	/// 自属思想コード
	/// </summary>
	public int self_thought_id;

	/// <summary>
	/// 敵対主義コード
	/// </summary>
	public int enemy_organization_id;

	/// <summary>
	/// 敵対思想コード
	/// </summary>
	public int enemy_thought_id;

	/// <summary>
	/// 防具マスターID
	/// </summary>
	public int mst_guard_id;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Guard() {
		// This tags the object as armor for code that branches on goodsType. The Goods
		// constructors leave goodsType at its enum default.
		goodsType = def.GoodsType.Guard;
	}

	/// <summary>
	/// DataRowから作成する
	/// </summary>
	public Guard( DataRow dr ) : base( dr ) {
		// The tag is set again here because this constructor chains to the DataRow base
		// constructors, not to the parameterless Guard constructor.
		goodsType = def.GoodsType.Guard;
		if ( dr.ContainsKey( "type" ) ) { type = int.Parse( dr["type"].ToString() ); }
		if ( dr.ContainsKey( "category" ) ) { category = int.Parse( dr["category"].ToString() ); }
		if ( dr.ContainsKey( "max_training_value" ) ) { max_training_value = int.Parse( dr["max_training_value"].ToString() ); }
		if ( dr.ContainsKey( "physical_defense" ) ) { physical_defense = int.Parse( dr["physical_defense"].ToString() ); }
		if ( dr.ContainsKey( "magic_defense" ) ) { magic_defense = int.Parse( dr["magic_defense"].ToString() ); }
		if ( dr.ContainsKey( "evasion_rate" ) ) { evasion_rate = int.Parse( dr["evasion_rate"].ToString() ); }
		if ( dr.ContainsKey( "self_organization_id" ) ) { self_organization_id = int.Parse( dr["self_organization_id"].ToString() ); }
		if ( dr.ContainsKey( "self_thought_id" ) ) { self_thought_id = int.Parse( dr["self_thought_id"].ToString() ); }
		if ( dr.ContainsKey( "enemy_organization_id" ) ) { enemy_organization_id = int.Parse( dr["enemy_organization_id"].ToString() ); }
		if ( dr.ContainsKey( "enemy_thought_id" ) ) { enemy_thought_id = int.Parse( dr["enemy_thought_id"].ToString() ); }
		if ( dr.ContainsKey( "mst_guard_id" ) ) { mst_guard_id = int.Parse( dr["mst_guard_id"].ToString() ); }
	}

}
