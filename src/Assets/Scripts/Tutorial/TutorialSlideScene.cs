/*
 * Plays a slide tutorial scripted by a text asset downloaded in an asset bundle. Each script line
 * is a tab-separated command, and Next reads the line after currentLine and carries it out. The
 * commands load or preload a cut bundle, show a sprite with a tap button, wait for a pending load,
 * or end by going to the Tutorial scene, as the skip button does. LoadCoroutine and WaitCoroutine
 * share isLoading, retryURL, www and assetBundle, so a failed preload can be retried when the
 * script reaches a wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using def;
using Dialog;
using UnityEngine;
using UnityEngine.UI;
using util;

public class TutorialSlideScene : MonoBehaviour
{
	/// <summary>
	/// Enum.Parse matches these names against the first column of each script line, so a line must
	/// begin with one of them spelled exactly.
	/// </summary>
	private enum Command
	{
		load,
		preload,
		show,
		wait,
		end
	}
	
	public Image image;
	public RectTransform button;
	public GameObject allowAnime;
	
	private string[] csv;
	private int currentLine = -1;
	/// <summary>
	/// Counts button taps and is sent to analytics after each increment.
	/// </summary>
	private int tutorialPage = 0;
	
	//黒塗りを作らないために、リトライ用コールバックを用意
	private bool isLoading = false;
	/// <summary>
	/// The most recent request; WaitCoroutine takes its bundle once the script reaches a wait.
	/// </summary>
	private WWW www;
	/// <summary>
	/// Bundle that Show loads sprites from, replaced after each completed load or retry.
	/// </summary>
	private AssetBundle assetBundle;
	/// <summary>
	/// Holds the URL of a failed load, and is emptied after a success; WaitCoroutine retries it
	/// when set.
	/// </summary>
	private string retryURL;
	
	private void Start()
	{
		this.image.gameObject.SetActive(false);
		this.button.gameObject.SetActive(false);
		StartCoroutine(this.InitLoad());
	}
	
	private IEnumerator InitLoad()
	{
		using (WWW www = new WWW(URL.GetAssetBundlePath + "tutorial/tutorial_data.unity3d"))
		{
			yield return www;
			if (!String.IsNullOrEmpty(www.error))
			{
				Debug.Log(www.error);
				// The dialog callback restarts this coroutine, so the script download is retried.
				MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage("<color=yellow>※通信環境の良いところで\nプレイしてください</color>\n\nタップで再通信します", "通信エラー", false, (int button) => StartCoroutine(this.InitLoad()));
				yield break;
			}
			TextAsset ta = www.assetBundle.LoadAsset<TextAsset>("tutorial_data");
			Debug.Log(ta.text);
			
			csv = ta.text.Split('\n');
			
			// The script text has already been split into csv, so the bundle and its loaded assets
			// can be unloaded.
			www.assetBundle.Unload(true);
		}
		
		yield return null;
		Next();
	}
	
	void Next()
	{
		currentLine += 1;
		// For example, a show line with fields 3, 1 and "0,-200,300,100" shows sprite
		// tutorial_cut3_1 and puts a 300 by 100 button at (0, -200).
		string[] tabSplit = csv[currentLine].Split('\t');
		switch( (Command)System.Enum.Parse(typeof(Command), tabSplit[0]) )
		{
			case Command.load:
				// Next is not called here; LoadCoroutine calls it once the bundle is in
				// assetBundle.
				Load(tabSplit[1], true);
				break;
				
			case Command.preload:
				Load(tabSplit[1], false);
				Next();
				break;
				
			case Command.show:
				Show(tabSplit);
				break;
				
			case Command.wait:
				StartCoroutine(this.WaitCoroutine());
				break;
				
			case Command.end:
				// Same steps as OnClick_Skip.
				BeginnerHint.subProgress = 0;
				PlayerPrefsHelper.BeginnerHintProgress = 1; // ビギナーヒント進捗セーブ予約
				MonoSingleton<GameManager>.instance.ChangeScene("Tutorial");
				break;
		}
	}
	
	private void Load(string cut, bool isDoneAction)
	{
		// A cut of "2" gives the path ending in tutorial/cut2.unity3d.
		string url = string.Format(URL.GetAssetBundlePath + "tutorial/cut{0}.unity3d", cut);
		StartCoroutine(LoadCoroutine(url, isDoneAction));
		
	}
	
	private IEnumerator LoadCoroutine(string url, bool isDoneAction)
	{
		// Stays true after a failure, so a waiting WaitCoroutine notices retryURL instead of
		// finishing.
		this.isLoading = true;
		
		www = new WWW(url);
		yield return www;
		
		if (www.error == null)
		{
			retryURL = String.Empty;
			if (isDoneAction)
			{
				assetBundle = www.assetBundle;
				Next();
			}
			isLoading = false;
		}
		else
		{
			www.Dispose();
			retryURL = url;
			if (isDoneAction)
			{
				StartCoroutine(this.WaitCoroutine());
			}
		}
		
		// Cleared after the request ends, whether it succeeded or failed.
		if (MonoSingleton<GameManager>.instance.isChangeSceneBusy)
		{
			MonoSingleton<GameManager>.instance.isChangeSceneBusy = false;
		}
	}
	
	private void Show(string[] tabSplit)
	{
		int cut = int.Parse(tabSplit[1]);
		int id = int.Parse(tabSplit[2]);
		string[] pos = tabSplit[3].Split(',');
		
		image.sprite = assetBundle.LoadAsset<Sprite>(GetAssetBundleName(cut, id));
		button.localPosition = new Vector3(int.Parse(pos[0]), int.Parse(pos[1]), 0);
		button.sizeDelta = new Vector2(int.Parse(pos[2]), int.Parse(pos[3]));
		
		image.gameObject.SetActive(true);
		this.button.gameObject.SetActive(true);
		allowAnime.SetActive(true);
	}
	
	private IEnumerator WaitCoroutine()
	{
		// Without a failed URL it polls until the load finishes, switching to a retry if one fails
		// meanwhile; with a failed URL it requests that URL again.
		if (string.IsNullOrEmpty(retryURL))
		{
			if (isLoading)
			{
				// 通信中のGUI処理
				MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
			}
			
			while (isLoading)
			{
				if (!string.IsNullOrEmpty(retryURL))
				{
					StartCoroutine(this.WaitCoroutine());
					yield break;
				}
				yield return def.Time.WAIT_FOR_SECOND_0_5;
			}
		}
		else
		{
			www = new WWW(retryURL);
			yield return www;
			
			if (www.error == null)
			{
				retryURL = String.Empty;
				assetBundle = www.assetBundle;
				isLoading = false;
			}
			else
			{
				// The dialog callback reruns this coroutine, which requests retryURL again.
				www.Dispose();
				//暗転塗りのFadeOutしないで、ダイアログを表示するのでもう一度通信
				//モーダルダイアログ: コールバックは通信リクエスト再送
				
				MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage("<color=yellow>※通信環境の良いところで\nプレイしてください</color>\n\nタップで再通信します", "通信エラー", false, this.CloseCallback);
				yield break;
			}
		}
		
		// Both paths end here, taking the bundle from the last request and advancing the script.
		assetBundle = www.assetBundle;
		Next();

		// 通信中のGUI処理
		MonoSingleton<DialogManager>.instance.waitDialog.Close();
		
	}
	
	
	/// <summary>
	/// 再通信実行
	/// </summary>
	private void CloseCallback(int button)
	{
		StartCoroutine(this.WaitCoroutine());
	}

	/// <summary>
	/// Hides the button and arrow before Next, so they reappear only when a later show line runs.
	/// </summary>
	public void OnClick_Next()
	{
		MonoSingleton<AudioManager>.instance.PlayYes();
		this.tutorialPage++;
		AnalyticsHelper.Tutorial(this.tutorialPage);
		this.allowAnime.SetActive(false);
		this.button.gameObject.SetActive(false);
		Next();
	}

	public void OnClick_Skip()
	{
		MonoSingleton<AudioManager>.instance.PlayYes();
		BeginnerHint.subProgress = 0;
		PlayerPrefsHelper.BeginnerHintProgress = 1; // ビギナーヒント進捗セーブ予約
		MonoSingleton<GameManager>.instance.ChangeScene("Tutorial");
	}
	
	
	private string GetAssetBundleName(int cut, int id)
	{
		// A cut of 3 and id of 1 give "tutorial_cut3_1".
		return string.Format("tutorial_cut{0}_{1}", cut, id);
	}
}
