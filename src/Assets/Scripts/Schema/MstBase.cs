using System;

/// <summary>
/// マスタテーブル基底クラス
/// </summary>
[Serializable]
public abstract class MstBase {

	#region Function
	/// <summary>
	/// insert sql
	/// </summary>
	public virtual bool InsertDatabase() {
		// These defaults report failure or empty text; only subclasses that override them build or
		// run SQL.
		return false;
	}

	/// <summary>
	/// 一括insert sql (insert into ... values)
	/// </summary>
	public virtual string InsertValuesInit() {
		return string.Empty;
	}

	/// <summary>
	/// 一括insert sql (1行分の値)
	/// </summary>
	public virtual string InsertValues() {
		return string.Empty;
	}
	#endregion
}
