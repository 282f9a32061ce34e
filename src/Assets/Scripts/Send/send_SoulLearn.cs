/*
 * Posts the base and material stack ids with material_skill_id. Field names become the form keys,
 * so renaming a field changes what is sent.
 */
namespace send
{
	/// <summary>
	/// 入魂 (資材キャラのスキルを覚える)
	/// </summary>
	public class send_SoulLearn : SendBase
	{
		public long base_trn_character_stack_id;
		public long material_trn_character_stack_id;
		public int material_skill_id;

		public send_SoulLearn(long base_trn_character_stack_id, long material_trn_character_stack_id, int material_skill_id)
		{
			this.base_trn_character_stack_id = base_trn_character_stack_id;
			this.material_trn_character_stack_id = material_trn_character_stack_id;
			this.material_skill_id = material_skill_id;
		}
	}
}
