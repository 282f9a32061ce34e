using System.Collections.Generic;

namespace send
{
	/// <summary>
	/// マスタ取得 (取得するテーブル名の一覧)
	/// </summary>
	public class send_MasterGet : SendBase
	{
		public List<string> list;
	}
}
