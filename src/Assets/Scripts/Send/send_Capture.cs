/*
 * Posts the capture record id and the chosen selection, both as strings.
 */
namespace send
{
	/// <summary>
	/// 捕縛 (会話の選択)
	/// </summary>
	public class send_Capture : SendBase
	{
		public string trn_hobaku_id;
		public string selection;

		public send_Capture(string trn_hobaku_id, string selection)
		{
			this.trn_hobaku_id = trn_hobaku_id;
			this.selection = selection;
		}
	}
}
