/*
 * Posts the given character stack ids as indexed fields; a null list posts one empty field.
 */
using System.Collections.Generic;

namespace send
{
	/// <summary>
	/// 治療
	/// </summary>
	public class send_Treatment : SendBase
	{
		public List<long> trn_character_stack_ids;

		public send_Treatment(List<long> trn_character_stack_ids)
		{
			this.trn_character_stack_ids = trn_character_stack_ids;
		}
	}
}
