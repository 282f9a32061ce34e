/*
 * Names the character to revive and the donor character stacks. The donors are posted as
 * data[donor_trn_character_stack_ids][i].
 */
using System.Collections.Generic;

namespace send
{
	/// <summary>
	/// 施術 (蘇生)
	/// </summary>
	public class send_Revive : SendBase
	{
		public long trn_character_stack_id;
		public List<long> donor_trn_character_stack_ids;

		public send_Revive(long trn_character_stack_id, List<long> donor_trn_character_stack_ids)
		{
			this.trn_character_stack_id = trn_character_stack_id;
			this.donor_trn_character_stack_ids = donor_trn_character_stack_ids;
		}
	}
}
