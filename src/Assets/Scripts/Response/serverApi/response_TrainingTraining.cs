/*
 * Serializable reply with an integer training status and the updated training-stone, weapon, guard
 * and accessory stacks.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_TrainingTraining : response.ResponseBase 
	{
		public	TrainingResult training_result;
		public	TrainingStoneStack trn_training_stone_stack;
		public	WeaponStack trn_weapon_stack;
	    public	GuardStack trn_guard_stack;
	    public	AccessoryStack trn_accessory_stack;
	}

	[Serializable]
	public class TrainingResult
	{
		public int	status;									// 鍛錬結果ステータス
	}
}
