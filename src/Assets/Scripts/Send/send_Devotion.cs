/*
 * Request that pairs a character stack with a seed master id; both are posted as data fields.
 */
namespace send
{
	/// <summary>
	/// 精進
	/// </summary>
	public class send_Devotion : SendBase
	{
		public long trn_character_stack_id;
		public long mst_seed_id;

		public send_Devotion(long trn_character_stack_id, long mst_seed_id)
		{
			this.trn_character_stack_id = trn_character_stack_id;
			this.mst_seed_id = mst_seed_id;
		}
	}
}
