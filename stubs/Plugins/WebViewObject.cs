// Stand-in of the Unity plug-in unity-webview (gree's WebViewObject): it shows nothing. LoadURL logs the URL it is
// asked to load and keeps it in LastUrl; CallFromJS hands a message to the Init callback, as the page's JavaScript would.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public static string LastUrl;

	private Action<string> callback;

	public void Init(Action<string> cb = null, bool transparent = false)
	{
		callback = cb;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetVisibility(bool v)
	{
	}

	public void LoadURL(string url)
	{
		Debug.Log("WebViewObject.LoadURL: " + url);
		LastUrl = url;
	}

	// ネイティブ側がページからのメッセージを UnitySendMessage で渡す口
	public void CallFromJS(string message)
	{
		if (callback != null) callback(message);
	}
}
