namespace send
{
	/// <summary>
	/// データ引き継ぎ
	/// </summary>
	public class send_PlayerLoad : SendBase
	{
		public string password;
	}
}
