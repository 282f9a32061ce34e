/*
 * Posts only the character stack id, as data[trn_character_stack_id].
 */
namespace send
{
	/// <summary>
	/// 装備一括解除
	/// </summary>
	public class send_EquipmentRemoveAll : SendBase
	{
		public long trn_character_stack_id;

		public send_EquipmentRemoveAll(long trn_character_stack_id)
		{
			this.trn_character_stack_id = trn_character_stack_id;
		}
	}
}
