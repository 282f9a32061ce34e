/*
 * Copies GameManager's selected party id when constructed, so later selection changes are not
 * seen.
 */
namespace send
{
	/// <summary>
	/// 帰還
	/// </summary>
	public class send_DungeonFinish : SendBase
	{
		public long trn_party_id;

		public send_DungeonFinish()
		{
			trn_party_id = util.MonoSingleton<GameManager>.instance.selectPartyID;
		}
	}
}
