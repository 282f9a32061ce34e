/*
 * Equipment change request naming the character, the part and the equipment. SendBase posts each
 * as its own data field.
 */
namespace send
{
	/// <summary>
	/// 装備変更 (trn_equipment_id = 0 で外す)
	/// </summary>
	public class send_ChangeEquipment : SendBase
	{
		public long trn_character_stack_id;
		public int part_id;
		public int trn_equipment_id;

		public send_ChangeEquipment(long trn_character_stack_id, int part_id, int trn_equipment_id)
		{
			this.trn_character_stack_id = trn_character_stack_id;
			this.part_id = part_id;
			this.trn_equipment_id = trn_equipment_id;
		}
	}
}
