using System;
using UnityEngine;

/// <summary>
/// 装備スタックテーブル基底クラス
/// </summary>
[Serializable]
public abstract class TrnEquipment : TrnBase {

	/// <summary>
	/// スタックID
	/// </summary>
	[SerializeField]
	protected string id;
	/// <summary>
	/// 鍛錬値
	/// </summary>
	public int training_value;
	/// <summary>
	/// 鍛錬値上限
	/// </summary>
	public int max_training_value;
	/// <summary>
	/// 鍛錬回数
	/// </summary>
	public int training_count;
	/// <summary>
	/// エンチャント1～6
	/// </summary>
	public int mst_enchant_id_1;
	/// <summary>
	/// Slots 2 to 6 follow slot 1; each maps to the column of the same name, and the stack
	/// subclasses write all six in this order.
	/// </summary>
	public int mst_enchant_id_2;
	public int mst_enchant_id_3;
	public int mst_enchant_id_4;
	public int mst_enchant_id_5;
	public int mst_enchant_id_6;
	/// <summary>
	/// 装備しているキャラクタースタックID (0 = 倉庫)
	/// </summary>
	[SerializeField]
	protected string trn_character_stack_id;
	/// <summary>
	/// ロック (0 / 1)
	/// </summary>
	public int isLock;

	#region Property
	/// <summary>
	/// スタックID
	/// </summary>
	public long ID { get { return long.Parse(id); } }

	/// <summary>
	/// 装備しているキャラクタースタックID
	/// </summary>
	public long Trn_character_stack_id { get { return long.Parse(trn_character_stack_id); } }
	#endregion
}
