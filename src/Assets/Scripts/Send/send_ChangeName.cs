/*
 * Posts the new name as data[name] through SendBase.
 */
namespace send
{
	/// <summary>
	/// 局長の名前の変更
	/// </summary>
	public class send_ChangeName : SendBase
	{
		public string name;

		public send_ChangeName(string name)
		{
			this.name = name;
		}
	}
}
