/*
 * Builds an accessory goods item, either empty or from a data row whose columns supply its defence
 * values, evasion, and the organization and thought ids for allies and enemies. Both constructors
 * set the goods type to Accessory. The row constructor first lets the Equipment base read the same
 * row.
 */
using UnityEngine;
using System.Data;

// アクセサリ

public class Accessory:Equipment {

	public int category; 				// アクセサリの種別
	public int physical_defense; 		// 物理防御
	public int magic_defense; 			// 魔法防御
	public int evasion_rate; 			// 回避率
	public int self_organization_id;	// 味方メイン組織ID
	public int self_thought_id; 		// 味方思想ID
	public int enemy_organization_id; 	// 敵メイン組織ID
	public int enemy_thought_id; 		// 敵思想ID
	public int mst_accessory_id; 		// マスターテーブルのアクセサリID


	public Accessory() {
		goodsType = def.GoodsType.Accessory;
	}

	public Accessory(DataRow dr) : base(dr) {

		goodsType = def.GoodsType.Accessory;

		// Each column is read only when the row has it, so a missing column leaves its field at 0.
		// Text that is not an integer makes int.Parse throw.
		if(dr.ContainsKey("category")) 				{ category 				= int.Parse(dr["category"].ToString()); 				}
		if(dr.ContainsKey("physical_defense")) 		{ physical_defense		= int.Parse(dr["physical_defense"].ToString()); 		}
		if(dr.ContainsKey("magic_defense")) 		{ magic_defense 		= int.Parse(dr["magic_defense"].ToString()); 			}
		if(dr.ContainsKey("evasion_rate")) 			{ evasion_rate 			= int.Parse(dr["evasion_rate"].ToString()); 			}
		if(dr.ContainsKey("self_organization_id")) 	{ self_organization_id 	= int.Parse(dr["self_organization_id"].ToString()); 	}
		if(dr.ContainsKey("self_thought_id")) 		{ self_thought_id 		= int.Parse(dr["self_thought_id"].ToString()); 			}
		if(dr.ContainsKey("enemy_organization_id")) { enemy_organization_id = int.Parse(dr["enemy_organization_id"].ToString()); }
		if(dr.ContainsKey("enemy_thought_id")) 		{ enemy_thought_id 		= int.Parse(dr["enemy_thought_id"].ToString()); 		}
		if(dr.ContainsKey("mst_accessory_id")) 		{ mst_accessory_id 		= int.Parse(dr["mst_accessory_id"].ToString());		}
	}
}
