/*
 * Drives the my-page screen. On start it plays the BGM, prepares menu state, selects the first
 * party and posts a my-page request. That request's callback refreshes the party panel, the
 * present balloon, the quest and temple counts and an optional limited-dungeon board, and finally
 * updates the navigator through ChangeLeader. GameManager's isChangeSceneBusy flag is shared with
 * the scene-change flow: when it is set, this screen does not open the wait dialog, and failure
 * paths clear the flag instead of closing the dialog. The canvas is turned off before an additive
 * scene is loaded through AdditiveScene and back on when GameManager raises OnSceneResume, which
 * is subscribed only while the component is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using common;
using def;
using send;
using response;
using mst;
using util;
using MyPage;

/// <summary>
/// マイページ
/// </summary>
public class MyPageScene : MonoBehaviour
{
	//シーン名
	[HeaderAttribute("Inspector")][SerializeField] string sceneName;

	//ナビゲーター
	[SerializeField] Navigator navigator;
	
	//パーティ選択パネル
	[SerializeField] MyPagePartySelectPanel myPagePartySelectPanel;

	//受け取る贈り物がある事を示す吹き出しのGameObject
	[SerializeField] GameObject presentFukidashi;

	//受け取る贈物の数
	[SerializeField] Text presentCount;

	//掲示板の配列
	[SerializeField] MyPageBoard[] myPageBoards;

	//帰還演出パネル
	[SerializeField] MyPageReturnAnimationPanel returnAnimationPanel;

	[HeaderAttribute("Prefabs")]
	[SerializeField] SceneTitle sceneTitle;

	//WebViewのダイアログPrefab
	[SerializeField] Dialog.WebViewDialog webViewDialog;
	
	// 初回の処理かのフラグ
	bool isInit;
	
	//リーダーのID
	int leaderID;

	// 受け取る贈り物の数
	int notRead;
	
	/// <summary>
	/// Number of quests the last my-page response reported as clearable, passed on to MenuManager.
	/// </summary>
	int questClearCount;

	void Start()
	{
		// BGM再生
		MonoSingleton<AudioManager>.instance.PlayBGM("mypage", 0.95f);
		
		// シーン開始に必要なゲーム情報の設定
		MonoSingleton<GameManager>.instance.InitMenuScene();

		sceneTitle.SetInformation(sceneName);

		//ローカルプッシュ通知を全削除
		NotificationHelper.LocalPushAllClear();

		// Must be set before ReConnect, because ChangeLeader, reached from the request's callback,
		// looks up the leader of this party.
		MonoSingleton<GameManager>.instance.selectPartyID = PartyDatabase.GetFirstPartyID();
		
		ReConnect();
	}

	//-------------------------------------

	void OnEnable()
	{
		// Paired with OnDisable so the handler is removed whenever the object is disabled; the
		// handler re-enables the canvas.
		MonoSingleton<GameManager>.instance.OnSceneResume += OnSceneResume;
	}

	void OnDisable()
	{
		MonoSingleton<GameManager>.instance.OnSceneResume -= OnSceneResume;
	}
	
	//-------------------------------------
	/// サーバーと通信
	//-------------------------------------
	public void ReConnect()
	{
		// シーズンが切り替わった場合
		if (MonoSingleton<GameManager>.instance.isSeasonChange) {
			 // A season change stops the request entirely: the busy flag is cleared and only the
			 // error dialog is shown, so no my-page data is loaded.
			 if (MonoSingleton<GameManager>.instance.isChangeSceneBusy) MonoSingleton<GameManager>.instance.isChangeSceneBusy = false;
			MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage("貢献ポイントのシーズンが切り替わりました", System.String.Empty, true, null);
			return;
		}
		
		//まだ「通信中」ダイアログが開いていない場合のみ 
		if (!MonoSingleton<GameManager>.instance.isChangeSceneBusy) {
			MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
		}

		// The response is handled by MypageGetCallback.
		MonoSingleton<HttpManager>.instance.Post(URL.MYPAGE_GET, new SendBase(), MypageGetCallback);
	}

	public void MypageGetCallback(string json)
	{
		response_MypageGet res;
		// On a failed check only the busy flag is cleared, and nothing on the screen is refreshed.
		if (!ResponseHelper.CheckResponse<response_MypageGet>(json, out res, MonoSingleton<DialogManager>.instance.modalDialog)) {
			if (MonoSingleton<GameManager>.instance.isChangeSceneBusy) {
				MonoSingleton<GameManager>.instance.isChangeSceneBusy = false;
			}
			return;
		}

		MonoSingleton<GameManager>.instance.SetCurrentDateTime(res.current_datetime);
		MonoSingleton<GameManager>.instance.SetTimelimitDungeonStartDateTime(PlayerDatabase.GetTimelimitDungeonStartDatetime());

		myPagePartySelectPanel.RefreshParty();

		notRead = res.not_read;

		// 受け取る贈り物の数
		presentFukidashi.SetActive(notRead > 0);
		// The count is capped for display: 150 unread shows "99" and 7 shows "7"; with 0 the
		// balloon is hidden, though the text is still set.
		presentCount.text = notRead > 99 ? "99" : notRead.ToString();

		questClearCount = res.can_clear_quest_count;
		
		MonoSingleton<MenuManager>.instance.SetQuestClearCount(questClearCount);
		MonoSingleton<MenuManager>.instance.UpdateTempleCount();

		// The limited-dungeon notice is put on the first board only when the remaining value is
		// below 3600; otherwise the board is left as it was.
		bool isViewLimitedDungeonStatus = MonoSingleton<GameManager>.instance.GetSecondsLeftTimelimitDungeonStartDateTime() < 3600;
		if (isViewLimitedDungeonStatus) {
			myPageBoards[0].SetInformation(Boardtype.LimitDungeon);
		}

		// Runs last so that notRead is already updated when it is passed to the navigator.
		ChangeLeader();
	}

	/// <summary>
	/// ステータス画面を加算
	/// </summary>
	public void DisplayStatusScene()
	{
		MonoSingleton<GameManager>.instance.AdditiveScene("Status");
	}

	/// <summary>
	/// 出撃ボタンがクリックされた
	/// </summary>
	public void OnClick_SortieButton()
	{
		MonoSingleton<AudioManager>.instance.PlaySE("se_0004");
		
		// 攻略のビギナーヒント進行時の処理
		if (PlayerPrefsHelper.BeginnerHintProgress == 2 && BeginnerHint.subProgress == 2) { 
			BeginnerHint.subProgress++;
		}
			
		MonoSingleton<GameManager>.instance.ChangeSubScene("BattleFieldMap");
	}

	public void ChangeSubScene(string nextScene)
	{
		// Mail and Present get their own sound effect; any other scene changes silently.
		switch (nextScene) {
		case "Mail":
			MonoSingleton<AudioManager>.instance.PlaySE("se_0008");
			break;
		case "Present":
			MonoSingleton<AudioManager>.instance.PlaySE("se_0009");
			break;
		default:
			break;
		}
		
		MonoSingleton<GameManager>.instance.ChangeSubScene(nextScene);
	}

	/// <summary>
	/// リーダー変更
	/// </summary>
	/// <param name="isParty"></param>
	public void ChangeLeader(bool isParty = false)
	{
		mst_Character chara = NavigatorDatabase.GetPartyLeader(MonoSingleton<GameManager>.instance.selectPartyID);
		// Without a leader the navigator is not updated and isInit stays false; the busy flag is
		// cleared or, when it was not set, the wait dialog is closed.
		if (chara == null) {
			if (MonoSingleton<GameManager>.instance.isChangeSceneBusy){
				MonoSingleton<GameManager>.instance.isChangeSceneBusy = false;
			} else {
				MonoSingleton<DialogManager>.instance.waitDialog.Close();
			}
			return;
		}

		//リーダーが変更された時
		if (!isParty) {
			//次のキャラは出さない
			bool isBeginner = false;
			//初回出擊なら出す
			if (!isInit) {
				int dungeonId;
				int seriesId;
				DungeonDatabase.GetOpenLatestNormalDungeon(out dungeonId, out seriesId);
				switch (dungeonId) {
				case 1001:
					if (Probability.IsHit(1.0f)) {
						isBeginner = true;
						navigator.navigatorPlace = NavigatorPlace.Beginner1;
					}
						break;
				case 1002:
					if (Probability.IsHit(1.0f)) {
						isBeginner = true;
						navigator.navigatorPlace = NavigatorPlace.Beginner2;
					}
					break;
				case 1003:
					if (Probability.IsHit(0.8f)) {
						isBeginner = true;
						navigator.navigatorPlace = NavigatorPlace.Beginner3;
					}
						break;
				case 1004:
					if (Probability.IsHit(0.8f)) {
						isBeginner = true;
						navigator.navigatorPlace = NavigatorPlace.Beginner4;
					}
					break;
				case 1005:
					if (Probability.IsHit(0.5f)) {
						isBeginner = true;
						navigator.navigatorPlace = NavigatorPlace.Beginner5;
					}
					break;
				case 1006:
					if (Probability.IsHit(0.7f)) {
						isBeginner = true;
						navigator.navigatorPlace = NavigatorPlace.Beginner6;
					}
					break;
				default:
					break;
				}
			}

			if (isBeginner) {
				navigator.SetInformationByBeginner();
			} else {
				navigator.navigatorPlace = NavigatorPlace.MyPage;
				navigator.SetInformation(chara, notRead);
			}
		} else {
			// A party switch shows the leader through SetInformationByParty and never shows the
			// beginner navigator.
			navigator.SetInformationByParty(chara);
		}

		isInit = true;
	}


	/// <summary>
	/// ダンジョン終了（パーティ帰還）の通信
	/// </summary>
	public void ExecPartyReturn(string json, int mst_dungeon_id)
	{
		Debug.Log(json);
		
		//「通信中」ダイアログが開いている場合 
		MonoSingleton<DialogManager>.instance.waitDialog.Close();
		
		response_DungeonFinish res;
		if (!ResponseHelper.CheckResponse(json, out res, MonoSingleton<DialogManager>.instance.modalDialog)) {
			// Both error paths release the party panel's click lock before returning.
			myPagePartySelectPanel.isClickLock = false;
			return;
		}
		
		//シーズンが変更しているかどうか
		MonoSingleton<GameManager>.instance.isSeasonChange = res.IsSeasonChange;
		
		// The result is applied locally first; if it cannot be written, a write-error dialog is
		// shown and the return animation is not played.
		if (!DungeonDatabase.DungeonFinish(res)) {
			myPagePartySelectPanel.isClickLock = false;
			MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError, false, null);
			return;
		}
		
		// The panel's result and dungeon id are set before Open is called.
		returnAnimationPanel.dungeonResult = DungeonDatabase.InsertDungeonFinish(res);
		returnAnimationPanel.dungeonId = mst_dungeon_id;
		returnAnimationPanel.Open();
	}

	/// <summary>
	/// インフォメーションボタンがクリックされた
	/// </summary>
	public void OnClick_MailButton()
	{
		MonoSingleton<AudioManager>.instance.PlaySE("se_0008");
		webViewDialog.Open(URL.INFORMATION);
	}
	/// <summary>
	/// ネイティブ画面に行く時にCanvasの使用を切る
	/// </summary>
	/// <param name="enabled"></param>
	public void SetCanvas(bool enabled)
	{
		this.canvas.enabled = enabled;
	}

	public void AdditiveScene(string sceneName)
	{
		// The canvas is disabled here and re-enabled by OnSceneResume; DisplayStatusScene calls
		// GameManager directly and leaves the canvas on.
		SetCanvas(false);
		MonoSingleton<GameManager>.instance.AdditiveScene(sceneName);
	}

	/// <summary>
	/// シーンを再開した時
	/// </summary>
	/// <param name="sceneName"></param>
	void OnSceneResume(string sceneName)
	{
		SetCanvas(true);
	}

	/// <summary>
	/// Canvas toggled by SetCanvas while another scene is added on top.
	/// </summary>
	[SerializeField] Canvas canvas;

}
