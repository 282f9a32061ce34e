/*
 * The party id is read from GameManager's current selection when this object is built.
 */
namespace send
{
	/// <summary>
	/// 即帰還 (費用の問い合わせと実行)
	/// </summary>
	public class send_DungeonShortcut : SendBase
	{
		public long trn_party_id;

		public send_DungeonShortcut()
		{
			trn_party_id = util.MonoSingleton<GameManager>.instance.selectPartyID;
		}
	}
}
