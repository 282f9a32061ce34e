/*
 * Keeps the caller's list as given. A null list posts one empty field, and an empty list posts
 * none.
 */
using System.Collections.Generic;

namespace send
{
	/// <summary>
	/// 旅立ち
	/// </summary>
	public class send_Independence : SendBase
	{
		public List<long> trn_character_stack_ids;

		public send_Independence(List<long> trn_character_stack_ids)
		{
			this.trn_character_stack_ids = trn_character_stack_ids;
		}
	}
}
