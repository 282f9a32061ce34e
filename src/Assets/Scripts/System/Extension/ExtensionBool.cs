using UnityEngine;

/// <summary>
/// bool拡張クラス
/// </summary>
public static class ExtensionBool
{
	/// <summary>
	/// trueのとき: 1を返す
	/// falseのとき: 0を返す
	/// </summary>
	public static int ToInt(this bool me)
	{
		if (me)
			return 1;
		else
			return 0;
	}

	/// <summary>
	/// boolを符号に変換するためのメソッド
	/// </summary>
	/// <returns>trueのとき: 1   falseのとき: -1</returns>
	public static int ToPlusMinus(this bool me)
	{
		// Used as a sign multiplier: true gives +1, false gives -1.
		if (me)
			return 1;
		else
			return -1;
	}
}
