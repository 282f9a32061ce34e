/*
 * Same base and material pair as the other soul requests, but here the skill field is
 * base_skill_id.
 */
namespace send
{
	/// <summary>
	/// 亡魂 (スキルを忘れる)
	/// </summary>
	public class send_SoulForget : SendBase
	{
		public long base_trn_character_stack_id;
		public long material_trn_character_stack_id;
		public int base_skill_id;

		public send_SoulForget(long base_trn_character_stack_id, long material_trn_character_stack_id, int base_skill_id)
		{
			this.base_trn_character_stack_id = base_trn_character_stack_id;
			this.material_trn_character_stack_id = material_trn_character_stack_id;
			this.base_skill_id = base_skill_id;
		}
	}
}
