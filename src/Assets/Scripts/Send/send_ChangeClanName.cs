/*
 * Posts the new clan name as data[clan_name].
 */
namespace send
{
	/// <summary>
	/// 組織名の変更
	/// </summary>
	public class send_ChangeClanName : SendBase
	{
		public string clan_name;

		public send_ChangeClanName(string clan_name)
		{
			this.clan_name = clan_name;
		}
	}
}
