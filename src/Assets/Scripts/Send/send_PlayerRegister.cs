/*
 * SendBase posts birthday as yyyy-MM-dd, dropping the time of day.
 */
using System;

namespace send
{
	/// <summary>
	/// プレイヤー登録
	/// </summary>
	public class send_PlayerRegister : SendBase
	{
		public string name;
		public string clan_name;
		public int clan_type;
		public DateTime birthday;
	}
}
