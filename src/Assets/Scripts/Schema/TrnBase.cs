using System;

/// <summary>
/// プレイヤーデータテーブル基底クラス
/// </summary>
[Serializable]
public abstract class TrnBase : MstBase {

	#region Function
	/// <summary>
	/// update sql
	/// </summary>
	public virtual bool UpdateDatabase() {
		// Each default returns false, so a caller sees failure for any table lacking its own
		// override.
		return false;
	}

	/// <summary>
	/// replace sql
	/// </summary>
	public virtual bool UpsertDatabase() {
		return false;
	}

	/// <summary>
	/// delete
	/// </summary>
	public virtual bool DeleteDatabase() {
		return false;
	}
	#endregion
}
