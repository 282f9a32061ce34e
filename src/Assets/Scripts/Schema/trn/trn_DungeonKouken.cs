using System;

namespace trn {
	/// <summary>
	/// ダンジョン毎の攻勲点 (レスポンスのみ。ローカルDBには保存しない)
	/// </summary>
	[Serializable]
	public class trn_DungeonKouken {

		/// <summary>
		/// ダンジョンマスタID
		/// </summary>
		public int mst_dungeon_id;
		/// <summary>
		/// 攻勲点
		/// </summary>
		public int kouken_point;
		#region Function
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_DungeonKouken() {}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_DungeonKouken(int mst_dungeon_id, int kouken_point) {
			// This type only carries response values; it has no SQL methods, so nothing here is
			// stored locally.
			this.mst_dungeon_id = mst_dungeon_id;
			this.kouken_point = kouken_point;
		}
		#endregion
	}
}
