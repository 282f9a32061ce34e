using System;

namespace trn {
	/// <summary>
	/// キャラクター図鑑テーブル (キャラクターマスタID 1件につき1行)
	/// </summary>
	[Serializable]
	public class trn_CharacterBook : TrnBase {

		/// <summary>
		/// 図鑑に載ったキャラクターマスタID
		/// </summary>
		public int[] id;
		#region Function
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public trn_CharacterBook() {}

		/// <summary>
		/// insert sql (登録済みのIDは無視)
		/// </summary>
		public override bool InsertDatabase() {
			// Nothing to write counts as success and the database is not touched.
			if (id == null || id.Length == 0) {
				return true;
			}

			string values = string.Empty;
			for (int i = 0; i < id.Length; i++) {
				if (i > 0) {
					values += ", ";
				}
				// Builds one row per id, e.g. ids 3 and 7 give "(3), (7)".
				values += "(" + id[i] + ")";
			}
			// insert or ignore skips ids already present, so repeats raise no error.
			string sql = string.Format(@"insert or ignore into trn_character_book(id)
values {0};", values);

			return SqliteManager.ExecuteNonQuery(sql);
		}
		#endregion
	}
}
