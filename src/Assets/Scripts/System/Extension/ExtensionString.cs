/*
 * String helpers for line breaks and separator-delimited paths; each returns a new string built
 * with regex or substring operations.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

/// <summary>
/// string拡張クラス
/// </summary>
public static class ExtensionString
{
	/// <summary>
	/// &lt;br&gt;と&lt;BR&gt;をLFに変換
	/// </summary>
	/// <returns>置き換え後の文字列</returns>
	public static string GetBRtoLF(this string me)
	{
		return Regex.Replace (me, "(<br>|<BR>)", "\n");
	}

	/// <summary>
	/// CRLFとCRだけをLFに変換する
	/// </summary>
	/// <returns>置き換え後の文字列</returns>
	public static string GetLineEndingToLF(this string me)
	{
		// CRLF must be replaced before a lone CR, or each CRLF pair would become two line feeds.
		string replace = Regex.Replace (me, "\r\n", "\n");
		replace = Regex.Replace (replace, "\r", "\n");
		return replace;
	}

	/// <summary>
	/// ファイルのパスを含んだ文字列からファイル名を取得
	/// </summary>
	/// <param name="separator">区切り文字</param>
	public static string GetFileNameByPath(this string me, char separator = '/', bool isExtension = false)
	{
		var length = me.Length;
		// With no separator the index is -1 and the whole string is the name. "a/b/c.tar.gz" gives
		// "c.tar", or "c.tar.gz" when isExtension is true; an empty string also comes back
		// unchanged.
		var lastSeparatorIndex = me.LastIndexOf (separator);

		// 最後の文字が区切り文字だったら文字列そのまま返す
		if (lastSeparatorIndex == length-1)
			return me;

		// 区切り文字よりあとがファイル名 (とりあえず拡張子付き)
		var extName = me.Substring (lastSeparatorIndex + 1);

		// 拡張子付きの場合はそのまま返す
		if (isExtension)
			return extName;
		
		// 拡張子を削る
		var result = extName.LastIndexOf ('.') < 0 ? extName : extName.Substring (0, extName.LastIndexOf ('.'));

		// そのまま返す
		return result;
	}

	/// <summary>
	/// ファイルのパスを含んだ文字列からパスを取得
	/// </summary>
	/// <param name="separator">区切り文字</param>
	public static string GetDirectoryByPath (this string me, char separator = '/')
	{
		// "a/b/c.png" gives "a/b"; with no separator the input itself is returned, not an empty
		// string.
		var lastSeparatorIndex = me.LastIndexOf (separator);

		// 区切り文字がなかったら文字列そのまま返す
		if (lastSeparatorIndex < 0)
			return me;

		// パスを返す
		return me.Substring (0, lastSeparatorIndex);
	}
}
