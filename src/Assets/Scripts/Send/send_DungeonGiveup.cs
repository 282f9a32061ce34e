/*
 * Posts the party id read from GameManager's selection at construction.
 */
namespace send
{
	/// <summary>
	/// 撤退
	/// </summary>
	public class send_DungeonGiveup : SendBase
	{
		public long trn_party_id;

		public send_DungeonGiveup()
		{
			trn_party_id = util.MonoSingleton<GameManager>.instance.selectPartyID;
		}
	}
}
