/*
 * Keeps the login ID and master version in PlayerPrefs, which persist and are saved on every set.
 * The token and cookies are held only in static memory, so they are lost when the process ends.
 * NetHeader builds the request header from those cookies.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 端末に残す情報 (ログインID・マスタバージョン) と通信ヘッダ
/// </summary>
public static class Device
{
	private const string LOGIN_ID_KEY = "LoginId";
	private const string MST_VERSION_KEY = "MstVersion";

	private static Dictionary<string, string> cookies = new Dictionary<string, string>();

	// ローカルDBを消しても残るように PlayerPrefs に置く
	public static string LoginId
	{
		get { return PlayerPrefs.GetString(LOGIN_ID_KEY, string.Empty); }
		set { PlayerPrefs.SetString(LOGIN_ID_KEY, value); PlayerPrefs.Save(); }
	}

	public static string MstVersion
	{
		get { return PlayerPrefs.GetString(MST_VERSION_KEY, string.Empty); }
		set { PlayerPrefs.SetString(MST_VERSION_KEY, value); PlayerPrefs.Save(); }
	}

	public static string ApplicationVersion
	{
		get { return Application.version; }
	}

	public static string Token { get; set; }

	public static Dictionary<string, string> NetHeader
	{
		get
		{
			// A new dictionary is built on every read. For example, cookies {a:1, b:2} give
			// "Cookie: a=1; b=2". When there are no cookies, the Cookie header is left out.
			Dictionary<string, string> header = new Dictionary<string, string>();
			List<string> list = new List<string>();
			foreach (KeyValuePair<string, string> pair in cookies)
			{
				list.Add(pair.Key + "=" + pair.Value);
			}
			if (list.Count > 0)
			{
				header.Add("Cookie", string.Join("; ", list.ToArray()));
			}
			return header;
		}
	}

	public static void SetCookie(string name, string value)
	{
		// Setting a cookie name that already exists replaces its old value.
		cookies[name] = value;
	}

	public static void DeleteMstVersion()
	{
		// After this, MstVersion returns an empty string.
		PlayerPrefs.DeleteKey(MST_VERSION_KEY);
		PlayerPrefs.Save();
	}
}
