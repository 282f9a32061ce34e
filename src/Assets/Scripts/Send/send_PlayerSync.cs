namespace send
{
	/// <summary>
	/// プレイヤーデータ同期 (テーブル1つ分)
	/// </summary>
	public class send_PlayerSync : SendBase
	{
		public string list;
	}
}
