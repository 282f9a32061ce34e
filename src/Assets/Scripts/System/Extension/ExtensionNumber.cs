using UnityEngine;

/// <summary>
/// int拡張クラス
/// </summary>
public static class ExtensionNumber
{
	/// <summary>
	/// インスタンスをゼロ埋めして返す
	/// </summary>
	/// <param name="digit">桁数</param>
	public static string ToZeroPadding(this int me, int digit)
	{
		var result = me.ToString();

        // Zero means no padding is requested.
        if (digit == 0)
            return result;

		// A value wider than digit is returned unpadded with a warning, e.g. 12345 with digit 3
		// stays "12345".
		if (result.Length > digit)
		{
			Debug.LogWarning("ExtensionNumber.GetZeroPadding () : 桁数よりも大きな数値が指定されました");
			return result;
		}

		// 7 with digit 3 gives "007".
		return me.ToString("D" + digit);
	}

	/// <summary>
	/// 3桁カンマ区切りの文字列を返します
	/// </summary>
	/// <param name="me">対象のクラス</param>
	public static string ToCommaFormat(this int me)
	{
		// 1234567 gives "1,234,567" and 0 gives "0".
		return me.ToString("#,##0");
	}

	/// <summary>
	/// 3桁カンマ区切りの文字列を返します
	/// </summary>
	/// <param name="me">対象のクラス</param>
	public static string ToCommaFormat(this long me)
	{
		return me.ToString("#,##0");
	}

	/// <summary>
	/// intに応じてfalse, trueを返す
	/// 0のとき: false
	/// それ以外のとき: true
	/// </summary>
	/// <param name="me">対象の数値</param>
	public static bool ToBool(this int me)
	{
		return me == 0 ? false : true;
	}
} 
