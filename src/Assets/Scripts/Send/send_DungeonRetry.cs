/*
 * Same shape as the finish request: the party id is read from GameManager at construction.
 */
namespace send
{
	/// <summary>
	/// 出撃ログの再取得
	/// </summary>
	public class send_DungeonRetry : SendBase
	{
		public long trn_party_id;

		public send_DungeonRetry()
		{
			trn_party_id = util.MonoSingleton<GameManager>.instance.selectPartyID;
		}
	}
}
