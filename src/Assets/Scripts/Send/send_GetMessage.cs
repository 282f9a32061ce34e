/*
 * Posts page and message_id as two separate data fields.
 */
namespace send
{
	/// <summary>
	/// 贈物の一覧 (message_id=0) と詳細
	/// </summary>
	public class send_GetMessage : SendBase
	{
		public int page;
		public int message_id;

		public send_GetMessage(int page, int message_id)
		{
			this.page = page;
			this.message_id = message_id;
		}
	}
}
