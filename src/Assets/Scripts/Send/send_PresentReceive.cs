/*
 * The string array posts as data[message_ids][0], data[message_ids][1] and so on.
 */
namespace send
{
	/// <summary>
	/// 贈物の受け取り
	/// </summary>
	public class send_PresentReceive : SendBase
	{
		public string[] message_ids;

		public send_PresentReceive(string[] message_ids)
		{
			this.message_ids = message_ids;
		}
	}
}
