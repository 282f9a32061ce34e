/*
 * Posts a single soul_id string as data[soul_id].
 */
namespace send
{
	/// <summary>
	/// レビュー登録
	/// </summary>
	public class send_Register : SendBase
	{
		public string soul_id;

		public send_Register(string soul_id)
		{
			this.soul_id = soul_id;
		}
	}
}
