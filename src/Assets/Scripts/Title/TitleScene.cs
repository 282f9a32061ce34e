/*
 * Runs the title screen and the chain of work that leads from it into the game. On start it shows
 * the version and posts an access-URL request, whose reply replaces the server URL and sets the
 * session cookies, with a retry through the error dialog. Pressing start opens the terms panel on
 * a device with no login id, and otherwise posts a login. The login reply fills the token,
 * master-data keys and player data, then a coroutine checks the asset bundle cache and loads two
 * icon bundles in turn when they are cached. The last step picks the next scene from isTutorial,
 * isLoadAssetBundle, the key list and the data-sync flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using send;
using response;
using mst;
using util;

public class TitleScene : MonoBehaviour
{
	/// <summary>
	/// Background music clip handed to the audio manager in Start.
	/// </summary>
	[SerializeField] private AudioClip title;

	[Header("Inspector")]
	[SerializeField] private Text versionText;
	/// <summary>
	/// Activated in Start only when the device has no login id; otherwise it keeps the state set in
	/// the scene.
	/// </summary>
	[SerializeField] private GameObject changeOverButton;

	[Header("Panel")]
	[SerializeField] private TitleChangeOverPanel changeOverPanel;
	[SerializeField] private TitlePlayerSystemPanel playerSystemPanel;
	[SerializeField] private TitleCheckTermsPanel checkTermsPanel;

	[SerializeField] private Dialog.WebViewDialog	webViewDialog;

	[SerializeField][Header("Prefabs")]
	private AssetBundleLoader	assetBundleLoader	= null;
	/// <summary>
	/// Set by CheckCaches when any master asset bundle version is not in the cache; OnCompleteIcon
	/// then sends the player to the Loading scene.
	/// </summary>
	private bool				isLoadAssetBundle	= false;

	private string appStoreUrl = string.Empty;

	/// <summary>
	/// Set only by OnClick_StartButton and never reset here, so once true it stays true for this
	/// scene instance and makes OnCompleteIcon open TutorialSlide instead of Start.
	/// </summary>
	private bool isTutorial = false;
	
	// ========================================================================================================================

	private void Awake()
	{
		Application.targetFrameRate = 30;
		// Awake runs before Start, so the game manager's menu state is prepared before any manager
		// call in Start.
		MonoSingleton<GameManager>.instance.InitMenuScene();
	}

	private void Start()
	{
		MonoSingleton<AudioManager>.instance.PlayBGM(title);
		MonoSingleton<MenuManager>.instance.HideBar();
		MonoSingleton<GameManager>.instance.isSeasonChange = false;

		// 未登録の時は 引き継ぎ申請(ユーザー切替)ボタン を有効にする
		if (string.IsNullOrEmpty(Device.LoginId))
		{
            changeOverButton.SetActive(true);
		}
		versionText.text = "Ver." + Device.ApplicationVersion;

		NavigatorDatabase.Clear();
		// Release builds set the logger filter to LogType.Assert, which drops the ordinary
		// Debug.Log output written throughout this class.
		if (Debug.isDebugBuild)
		{
			// Debugビルド時
			Debug.Log("Debug Mode");
		}
		else
		{
			// Releaseビルド時
			Debug.logger.filterLogType = LogType.Assert;
		}

		// The access-URL request goes out on every scene start, before the start button can post a
		// login.
		this.ConnectAccessUrlGet();
	}

	private void ConnectAccessUrlGet()
	{
		// Opens the connecting dialog; AccessUrlGetCallback closes it on both success and failure.
		MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
		
		SendBase send = new SendBase();
		MonoSingleton<HttpManager>.instance.Post<SendBase>(URL.ACCESSURL_GET, send, this.AccessUrlGetCallback);
	}

	private void AccessUrlGetCallback(string json)
	{
		MonoSingleton<DialogManager>.instance.waitDialog.Close();

		response.response_AccessUrlGet response;
		// OnErrorDialog is passed as the dialog callback, and it resends this same request, so a
		// failing server keeps offering a retry.
		if (!ResponseHelper.CheckResponse<response.response_AccessUrlGet>(json, out response, MonoSingleton<DialogManager>.instance.modalDialog, false, true, this.OnErrorDialog))
		{
			// レスポンスエラー時は終了
			return;
		}
		
		// The two cookies below come from the same reply and are set only when the check above
		// passed.
		URL.SetUrl(response.access_url); // URLを上書き
		Device.SetCookie("PHPSESSID", response.session_data.session_id);
		Device.SetCookie("ValidateUniqId", response.session_data.ValidateUniqId);
	}

	/// <summary>
	/// Ignores which button was pressed and always retries.
	/// </summary>
	private void OnErrorDialog(int button)
	{
		this.ConnectAccessUrlGet();
	}

	public void OnClick_StartButton()
	{
		MonoSingleton<AudioManager>.instance.PlaySE("se_0003");

		// The effect is only a flag: it matters after a successful login, when OnCompleteIcon
		// would otherwise have chosen the Start scene.
		if (Input.GetKey(KeyCode.LeftShift)
				|| (Input.GetKey(KeyCode.RightShift) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))
		{
			// 左Shiftキー か (右Shift + Ctrl) 押下時
			this.isTutorial = true;
		}
		
		// Same check as in Start; with no login id there is no account to log in with yet.
		if (string.IsNullOrEmpty(Device.LoginId))
		{
			// ログイン情報が無い場合は、未ログインとして「利用規約」画面を表示する
			this.checkTermsPanel.Open();
		}
		else
		{
			// ログイン情報が有れば通信を行う
			// 通信中のGUI処理
			MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
		
			SendBase send = new SendBase();
			// LoginCallback continues the chain; the wait dialog stays open until OnCompleteIcon
			// or an error closes it.
			MonoSingleton<HttpManager>.instance.Post<SendBase>(URL.PLAYER_LOGIN, send, this.LoginCallback);
		}
	}

	public void OnClick_TermsYes()
	{
		MonoSingleton<AudioManager>.instance.PlayYes();
		// TutorialSlide ends in the Tutorial scene, where the player registers.
		MonoSingleton<GameManager>.instance.ChangeScene("TutorialSlide", false);
	}

	private void LoginCallback(string json)
	{
		Debug.Log(json);
		response.response_PlayerLogin response;
		// Unlike the access-URL check, no retry callback is passed, so a failed login just closes
		// the wait dialog and leaves the title screen usable.
		if (!ResponseHelper.CheckResponse<response.response_PlayerLogin>(json, out response, MonoSingleton<DialogManager>.instance.modalDialog, false, true))
		{
			MonoSingleton<DialogManager>.instance.waitDialog.Close();
			// レスポンスエラー時は終了
			return;
		}

		// Stored before PlayerDatabase.Login is called.
		Device.Token = response.login_result.token;

		// The list is cleared and refilled from the reply; a non-empty list makes CheckCaches skip
		// its scan and makes OnCompleteIcon pick the Loading scene.
		MonoSingleton<GameManager>.instance.mstList.Clear();
		MonoSingleton<GameManager>.instance.latestVersion = response.login_result.mst_version;
		foreach (string key in response.login_result.mst_key) {
			MonoSingleton<GameManager>.instance.mstList.Add(key);
		}

		// A failed local write stops the chain here with a write error, so no scene change
		// happens.
		if (false == PlayerDatabase.Login(response.login_result))
		{
			MonoSingleton<DialogManager>.instance.waitDialog.Close();
			MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
			return;
		}

		// int.Parse throws if the server sends a non-numeric value.
		MonoSingleton<GameManager>.instance.SetTimelimitDungeonMinutes(int.Parse(response.login_result.timelimit_dungeon_minutes));

		// 復帰ボーナス用
		System.DateTime nowDate = System.DateTime.Parse(response.login_result.current_datetime);
		// Read before the block below may overwrite it, so diff measures from the previously
		// stored login; a stored time three and a half days before the server time gives
		// returnDays 3.5.
		DateTime last = DateTime.Parse(PlayerPrefsHelper.LastLoginDatetime);
		System.TimeSpan diff = nowDate - last;
		// 継続ボーナス用
		if (response.login_result.continue_login_bonus != null)
		{
			// A non-null next entry is treated as the first login of the day, and only then are
			// the reply JSON, the day count and the stored login time updated.
			if (response.login_result.continue_login_bonus.next != null)
			{	// その日初めてのログイン
				Debug.Log("その日はじめてのログイン");
				// 継続ボーナス表示準備のためのJSON保存
				PlayerPrefsHelper.IsContinuationBonus = true;
				PlayerPrefsHelper.ContinuationBonusJSON = json;
				PlayerPrefsHelper.TotalContinueDays = response.login_result.continue_login_bonus.today.continue_days;
				PlayerPrefsHelper.LastLoginDatetime = response.login_result.current_datetime;
			}
		}
		// 復帰ボーナス用 前回ログインからの日数
		MonoSingleton<GameManager>.instance.returnDays = diff.TotalDays;

		// ナビのセリフ用 累計連続ログイン日数
		MonoSingleton<GameManager>.instance.NavigatorWordsType	= PlayerPrefsHelper.TotalContinueDays;

		// The cache check and icon loads run next and end in OnCompleteIcon.
		StartCoroutine(CheckCaches());
	}

	private IEnumerator CheckCaches()
	{
		// Cacheの有効期限は２週間
		Caching.expirationDelay = 1209600; // 1209600 second = 14 days = 2 week
		if (Debug.isDebugBuild)
		{
			Caching.expirationDelay = 259200; // 259200 second = 3 days
		}
            
		// キャッシュされているかどうか調べます。されていたら、ロードを行わなず、直接インスタンスを生成します。
		float keepTime = Time.time;
		this.isLoadAssetBundle = false;
		// The full scan runs only when the server sent no master-data keys, since any key already
		// sends the player to Loading.
		if (MonoSingleton<GameManager>.instance.mstList.Count == 0)
		{
			while (!Caching.ready) {
				yield return def.Time.WAIT_FOR_SECOND_0_5;
			}
			Debug.Log("Caching.ready: " + (Time.time - keepTime).ToString("f2") + " 秒");

			keepTime = Time.time;
			mst_AssetBundle[] mstAssetBundles = AssetBundleDatabase.GetMaster();
			for (int i = 0; i < mstAssetBundles.Length; ++i)
			{
				mst_AssetBundle mst = mstAssetBundles[i];
				
				string url = URL.GetAssetBundlePath + mst.name + ".unity3d";
				
				// A bundle whose hash version is missing forces the Loading scene; cached ones are
				// marked used, which refreshes their expiration time.
				if (!Caching.IsVersionCached(url, mst.Hash))
				{
					this.isLoadAssetBundle = true;
				}
				else {
					Caching.MarkAsUsed(url, mst.Hash);
				}
				// Yields after checking entries 0, 50 and 100, so a list of 120 bundles is checked
				// over four frames.
				if (0 == i % 50)
				{
					yield return null;
				}
			}
			Debug.Log("AssetBundle総チェック: " + (Time.time - keepTime).ToString("f2") + " 秒, " + this.isLoadAssetBundle);
		}
		this.StartCharaIcon();
	}
	
	private void StartCharaIcon()
	{
		// The bundle is loaded only if it is already cached, so nothing is downloaded here; an
		// uncached bundle skips straight to the next step.
		mst_AssetBundle mst = AssetBundleDatabase.GetMstAssetBundle("chara/icon/chara_icon");
		string url = URL.GetAssetBundlePath + mst.name + ".unity3d";
		if (Caching.IsVersionCached(url, mst.Hash))
		{
			AssetBundleLoader instance = ExtensionTransform.InstantiateChild<AssetBundleLoader>(this.transform, this.assetBundleLoader.gameObject);
			instance.Setup(mst, this.OnCompleteCharaIcon);
		}
		else
		{
			this.OnCompleteCharaIcon();
		}
	}
	
	/// <summary>
	/// The default lets this be called directly as well as passed to the loader as its completion
	/// callback.
	/// </summary>
	private void OnCompleteCharaIcon(string url = "")
	{
		mst_AssetBundle mst = AssetBundleDatabase.GetMstAssetBundle("icon/icon");
		string url2 = URL.GetAssetBundlePath + mst.name + ".unity3d";
		if (Caching.IsVersionCached(url2, mst.Hash))
		{
			AssetBundleLoader instance = ExtensionTransform.InstantiateChild<AssetBundleLoader>(this.transform, this.assetBundleLoader.gameObject);
			instance.Setup(mst, this.OnCompleteIcon);
		}
		else
		{
			this.OnCompleteIcon();
		}
	}

	private void OnCompleteIcon(string url = "")
	{
		// Closes the wait dialog opened in OnClick_StartButton.
		MonoSingleton<DialogManager>.instance.waitDialog.Close();

		// All three must be false to skip the Loading scene; one pending key, one uncached bundle
		// or a pending sync is enough to go to Loading.
		if ( 0 == MonoSingleton<GameManager>.instance.mstList.Count
				&& false == this.isLoadAssetBundle
				&& false == PlayerPrefsHelper.IsPlayerDataSync)
		{
			Debug.Log("not mst update");
			if(this.isTutorial)
			{
				MonoSingleton<GameManager>.instance.ChangeScene("TutorialSlide", false);
			}
			else
			{
				MonoSingleton<GameManager>.instance.ChangeScene("Start", false);
			}
		}
		else
		{
			Debug.Log("exist mst or assetbundle update or DataSync");
			MonoSingleton<GameManager>.instance.ChangeScene("Loading", false);
		}
	}

	public void OnClick_ChangeOverButton()
	{
		MonoSingleton<AudioManager>.instance.PlayYes();
		this.changeOverPanel.Open();
	}

	public void OnClick_PlayerSystemButton()
	{
		MonoSingleton<AudioManager>.instance.PlayYes();
		this.playerSystemPanel.Open();
	}

	// サポートページを開く
	public void OnClick_ContactButton()
	{
		MonoSingleton<AudioManager>.instance.PlayYes();
		this.webViewDialog.Open(URL.SUPPORT);
	}
}
