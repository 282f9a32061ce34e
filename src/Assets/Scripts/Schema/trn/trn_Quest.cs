using System;

namespace trn {
	/// <summary>
	/// クエスト状態 (レスポンスのみ。ローカルDBには保存しない)
	/// </summary>
	[Serializable]
	public class trn_Quest {

		/// <summary>
		/// クエストマスタID
		/// </summary>
		public int mst_quest_id;
		/// <summary>
		/// クリア状態 (def.QuestStatus)
		/// </summary>
		public int clear_flg;
	}
}
