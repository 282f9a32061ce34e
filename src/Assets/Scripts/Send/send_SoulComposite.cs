/*
 * Combines a base and a material character stack with a composite skill id. The forget and learn
 * requests share the same base and material pair.
 */
namespace send
{
	/// <summary>
	/// 昇魂 (スキルの編纂)
	/// </summary>
	public class send_SoulComposite : SendBase
	{
		public long base_trn_character_stack_id;
		public long material_trn_character_stack_id;
		public int mst_composite_skill_id;

		public send_SoulComposite(long base_trn_character_stack_id, long material_trn_character_stack_id, int mst_composite_skill_id)
		{
			this.base_trn_character_stack_id = base_trn_character_stack_id;
			this.material_trn_character_stack_id = material_trn_character_stack_id;
			this.mst_composite_skill_id = mst_composite_skill_id;
		}
	}
}
