/*
 * Sends form posts to the server as coroutines on one persistent component. It keeps the session
 * cookie from each reply and passes the decrypted body on to the caller.
 */
using System;
using System.Collections;
using UnityEngine;
using util;

/// <summary>
/// サーバーへの POST. コールバックには復号した JSON (通信エラー時は null) を渡す
/// </summary>
public class HttpManager : MonoSingleton<HttpManager>
{
	void Awake()
	{
		// When this component is not the singleton instance, only this component is removed, not
		// its GameObject.
		if (this != instance)
		{
			Destroy(this);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	public void Post<T>(string url, T data, Action<string> callback) where T : send.SendBase
	{
		StartCoroutine(Connecting(url, data, callback));
	}

	private IEnumerator Connecting(string url, send.SendBase data, Action<string> callback)
	{
		WWWForm form = new WWWForm();
		data.AddForm(form);

		using (WWW www = new WWW(url, form.data, Device.NetHeader))
		{
			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning(url + " : " + www.error);
				callback(null);
				yield break;
			}

			// クッキー保存 (属性は除く)
			if (www.responseHeaders.ContainsKey("SET-COOKIE"))
			{
				// Keeps the part before the first ';' and splits at the first '=' only, so
				// "sid=a=b; path=/" stores the name "sid" with the value "a=b".
				string[] cookie = www.responseHeaders["SET-COOKIE"].Split(';')[0].Split(new[] { '=' }, 2);
				if (cookie.Length == 2)
				{
					Device.SetCookie(cookie[0].Trim(), cookie[1].Trim());
				}
			}

			callback(AES.DecryptAES(www.text));
		}
	}
}
