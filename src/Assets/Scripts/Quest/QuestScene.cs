/*
 * Runs the quest list screen. Start asks the server for quests; QuestInquireCallback loads the
 * list, and Refresh rebuilds the cells and counts ordered and cleared quests. Tapping a cell opens
 * the detail panel, or claims the reward if the quest is complete. The detail panel's button
 * starts or cancels a quest, and each reply updates the list and redraws it. Beginner hint
 * progress moves forward or back along these steps. A navigator character slides out and back on
 * device shakes, driven by shakeStatus.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using common;
using util;
using def;

public class QuestScene : MonoBehaviour
{
	[SerializeField]
	[Header("Inspector")]
	private string sceneName;

	[SerializeField]
	private Navigator navigator;

	[SerializeField]
	private ScrollRect scrollView;

	[SerializeField]
	private Text questCountText;

	[SerializeField]
	private DeviceShakeGetter deviceShakeGetter;

	[SerializeField]
	[Header("Prefab")]
	private SceneTitle sceneTitle;

	[SerializeField]
	private QuestCellButton questCellButtonPrefab;

	[SerializeField]
	private Dialog.ReviewDialog reviewDialog;

	[SerializeField]
	[Header("Panel")]
	private QuestDetailPanel detailPanel;

	private List<Quest> questList;

	/// <summary>
	/// Counts quests in Progress or Complete, as tallied by Refresh. Before a new quest may start,
	/// this is compared with max_quest_order.
	/// </summary>
	private int quest_order = 0;

	private int max_quest_order = 0;

	/// <summary>
	/// Holds the register flag as it was at scene start; a later nonzero change opens the review
	/// dialog once.
	/// </summary>
	private int registerFlagCheck = 0;

	private QuestCellButton firstQuestCellButton;

	/// <summary>
	/// Stays false until the first list load. The wait dialog and the navigator setup both depend
	/// on it.
	/// </summary>
	private bool isInit = false;

	/// <summary>
	/// 0 means idle, and 1 means idle with the next shake sliding far. 2 and 3 are set while the
	/// navigator is moving, and shakes are ignored during them.
	/// </summary>
	private int shakeStatus;

	private void Start()
	{
		AudioManager.instance.PlayBGM("quest",0.95f);
		GameManager.instance.InitMenuScene();
		this.sceneTitle.SetInformation(this.sceneName);
		deviceShakeGetter.SetCallback(OnShake);
		registerFlagCheck = PlayerPrefsHelper.RegisterFlag;
		this.QuestInquire(0);
	}

	private void UpdateQuestCount()
	{
		Player playerData = PlayerDatabase.GetPlayerData();
		max_quest_order = playerData.max_quest_order_number;
		this.questCountText.text = "受注数 " + quest_order + "/" + playerData.max_quest_order_number;
	}

	/// <summary>
	/// Taking an int lets this method act as the modal dialog's close callback in
	/// QuestRewardCallback, which reloads the list after a reward.
	/// </summary>
	private void QuestInquire(int n)
	{
		// The first load, started from Start, shows no wait dialog; later reloads do.
		if (isInit)
		{
			MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
		}

		send.SendBase sendBase = new send.SendBase();
		MonoSingleton<HttpManager>.instance.Post<send.SendBase>(URL.QUEST_INQUIRE, sendBase, QuestInquireCallback);
	}


	private void QuestInquireCallback(string json)
	{
		if (isInit)
		{
			MonoSingleton<DialogManager>.instance.waitDialog.Close();
		}

		response.response_QuestInquire res;

		if(!ResponseHelper.CheckResponse<response.response_QuestInquire>(json,out res,MonoSingleton<DialogManager>.instance.modalDialog))
		{
			// On failure, the scene-change busy flag is cleared before returning.
			MonoSingleton<GameManager>.instance.isChangeSceneBusy=false;
			return;
		}
		this.questList = QuestDatabase.GetQuestList(res);
		Refresh();
		// The navigator is set up only after the first successful load.
		if(!isInit)
		{
			SetNavigator();
		}
		isInit=true;
		// Example: the flag is 0 at start, and claiming quest 10 sets it to 1. Closing the reward
		// message reloads the list, this check sees 1 ≠ 0 and opens the review, and storing 1
		// keeps it from opening again.
		if(registerFlagCheck != PlayerPrefsHelper.RegisterFlag && PlayerPrefsHelper.RegisterFlag != 0)
		{
			registerFlagCheck = PlayerPrefsHelper.RegisterFlag;
			this.reviewDialog.Open(Dialog.ReviewType.Quest);
		}
	}

	private void Refresh()
	{
		scrollView.content.transform.DestroyChildren();
		this.quest_order = 0;
		int clearCount = 0;
		// Example: 3 Progress, 1 Complete and 2 other quests give quest_order 4 and clearCount 1.
		for (int i = 0; i < questList.Count; i++)
		{			
			Quest quest = questList[i];
			QuestCellButton qcb = Instantiate(questCellButtonPrefab);
			qcb.gameObject.transform.SetParent(scrollView.content.transform,false);
			qcb.SetInformation(quest);

			// Keeps quest 1's cell so that later hint steps can show or hide its arrow.
			if(quest.mst_quest_id==1){
				firstQuestCellButton=qcb;
			}

			if(PlayerPrefsHelper.BeginnerHintProgress==1&&BeginnerHint.subProgress==1){
				qcb.SetAllow(true);
			}
			if(PlayerPrefsHelper.BeginnerHintProgress==4&&BeginnerHint.subProgress==1){
				qcb.SetAllow(true);
			}

			switch((def.QuestStatus)quest.clear_flag)
			{
			case QuestStatus.Progress:
				this.quest_order++;
				break;
			case QuestStatus.Complete:
				this.quest_order++;
				clearCount++;
				break;
			}
		}
		this.UpdateQuestCount();
		MonoSingleton<MenuManager>.instance.SetQuestClearCount(clearCount);
	}

	private void SetNavigator()
	{
		// Range(0, 100) returns 0 to 99, so 30 of the 100 values take this branch. In that case
		// the navigator is raised to sibling index 3 and slides out by itself after 2 seconds.
		if (UnityEngine.Random.Range(0, 100) < 30)
		{
			this.shakeStatus=1;
			this.navigator.transform.SetSiblingIndex(3);
			// Invoke finds the method by name, so renaming AutoNaviOut breaks this.
			Invoke("AutoNaviOut",2f);
		}
		this.navigator.SetInformation();
	}

	void AutoNaviOut()
	{
		deviceShakeGetter.ShakeEmulate();
		OnShake();
	}

	public void OnClick_QuestCellButton(QuestCellButton qcb)
	{
		AudioManager.instance.PlayYes();

		// Quests that are not Complete open the detail panel. At beginner step 1, sub-step 1, this
		// moves to sub-step 2 and hides the arrow on quest 1's cell.
		switch((def.QuestStatus)qcb.quest.clear_flag)
		{
		default:
			if(PlayerPrefsHelper.BeginnerHintProgress==1&&BeginnerHint.subProgress==1){
				BeginnerHint.subProgress++;
				if(firstQuestCellButton is QuestCellButton){
					firstQuestCellButton.SetAllow(false);
				}
			}
			this.detailPanel.Open(qcb.quest);
			break;
		case def.QuestStatus.Complete:
			if(PlayerPrefsHelper.BeginnerHintProgress==4&&BeginnerHint.subProgress==1){
				BeginnerHint.subProgress=2;
				if(firstQuestCellButton is QuestCellButton){
					firstQuestCellButton.SetAllow(false);
				}

			}

			MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
			send.send_QuestReward questReward = new send.send_QuestReward();
			questReward.mst_quest_id = qcb.quest.mst_quest_id;
			MonoSingleton<HttpManager>.instance.Post<send.send_QuestReward>(URL.QUEST_REWARD, questReward, this.QuestRewardCallback);
			break;
		}
	}

	public void OnClick_ExeQuestButton()
	{
		// A not-yet-started quest is refused when the ordered count has reached the player's
		// maximum; for example, quest_order 4 with max 4 is blocked.
		if(this.detailPanel.quest.clear_flag==(int)def.QuestStatus.None&&this.quest_order>=this.max_quest_order){
			AudioManager.instance.PlayNo();
			this.detailPanel.Close();
			MonoSingleton<DialogManager>.instance.modalDialog.Message("一度に受けられる依頼を"+System.Environment.NewLine+"超えているため受注できません",string.Empty,null);
			return;
		}


		MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
		// None starts the quest and Progress cancels it, each with its own callback.
		switch((def.QuestStatus)this.detailPanel.quest.clear_flag)
		{
		case def.QuestStatus.None:
			AudioManager.instance.PlayYes();
			send.send_QuestStart questStart = new send.send_QuestStart();
			questStart.mst_quest_id = this.detailPanel.quest.mst_quest_id;
			MonoSingleton<HttpManager>.instance.Post<send.send_QuestStart>(URL.QUEST_START, questStart, this.QuestStartCallback);
			break;
			
		case def.QuestStatus.Progress:
			AudioManager.instance.PlayNo();
			send.send_QuestDestroy questDestroy = new send.send_QuestDestroy();
			questDestroy.mst_quest_id = this.detailPanel.quest.mst_quest_id;
			MonoSingleton<HttpManager>.instance.Post<send.send_QuestDestroy>(URL.QUEST_DESTROY, questDestroy, this.QuestDestroyCallback);
			break;
			
		}
	}


	private void QuestStartCallback(string json)
	{
		MonoSingleton<DialogManager>.instance.waitDialog.Close();

		response.response_QuestStart qs ;

		if(!ResponseHelper.CheckResponse<response.response_QuestStart>(json,out qs,MonoSingleton<DialogManager>.instance.modalDialog))
		{
			return;
		}

		int j;

		for(j=0;j<questList.Count;j++){
			Quest q = questList[j];
			// The quest's clear_flag is updated from the server reply, and the quest is written
			// back into the list, which keeps the change even if Quest is a value type. Refresh
			// then recounts.
			if(q.mst_quest_id==qs.trn_quest.mst_quest_id){
				q.clear_flag=qs.trn_quest.clear_flg;
				questList[j]=q;
				break;
			}
		}

		Refresh();

		//ビギナー
		if(PlayerPrefsHelper.BeginnerHintProgress==1&&BeginnerHint.subProgress==2){
			PlayerPrefsHelper.BeginnerHintProgress=2;
			BeginnerHint.subProgress=0;
			detailPanel.SetAllow(false);
			MonoSingleton<MenuManager>.instance.SetAllow("MyPage",true);

		}

		// The panel is closed after the step change, so OnCloseDetailPanel no longer sees sub-step
		// 2 and does not roll the hint back.
		detailPanel.Close();
	}

	private void QuestDestroyCallback(string json)
	{
		MonoSingleton<DialogManager>.instance.waitDialog.Close();

		response.response_QuestDestroy qd ;

		if(!ResponseHelper.CheckResponse<response.response_QuestDestroy>(json,out qd,MonoSingleton<DialogManager>.instance.modalDialog))
		{
			return;
		}

		int j;
		
		for(j=0;j<questList.Count;j++){
			Quest q = questList[j];
			if(q.mst_quest_id==qd.trn_quest.mst_quest_id){
				q.clear_flag=qd.trn_quest.clear_flg;
				questList[j]=q;
				break;
			}
		}

		Refresh();

		//ビギナー
		if(PlayerPrefsHelper.BeginnerHintProgress==2&&detailPanel.quest.mst_quest_id==1){
			PlayerPrefsHelper.BeginnerHintProgress=1;
			BeginnerHint.subProgress=1;
			firstQuestCellButton.SetAllow(true);
			MonoSingleton<MenuManager>.instance.SetAllow("MyPage",false);
		}


		detailPanel.Close();
	}

	private void QuestRewardCallback(string json)
	{
		MonoSingleton<DialogManager>.instance.waitDialog.Close();

		Debug.Log("quest reward"+System.Environment.NewLine+json);
		response.response_QuestReward qr ;
		if(!ResponseHelper.CheckResponse<response.response_QuestReward>(json,out qr,MonoSingleton<DialogManager>.instance.modalDialog))
		{
			return;
		}
		AudioManager.instance.PlaySE("se_0016",0);
		// If the reward can't be written locally, a write error is shown and the list is not
		// reloaded.
		if(!QuestDatabase.Reward(qr.reward)){
			MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError,true);
			return;
		}
		MonoSingleton<MenuManager>.instance.UpdateUserData();

		int i;
		common.Quest q = new common.Quest();
		// Searches for the rewarded quest so its reward text can be shown in the message.
		for (i = 0; i < questList.Count; i++) {			
			q = questList [i];
			if (q.mst_quest_id == qr.trn_quest.mst_quest_id) {
				break;	
			}
		}

		//ビギナー
		if(PlayerPrefsHelper.BeginnerHintProgress==4&&BeginnerHint.subProgress==2){
			PlayerPrefsHelper.BeginnerHintProgress=5;
		}

		string rewardText = RichTextChanger.Change(q.reward_text,false,0) + System.Environment.NewLine;
		rewardText += "を受け取りました";
		// Claiming a quest with id 10 or more while the register flag is 0 sets it to 1; the
		// reload that follows then opens the review dialog.
		if(qr.trn_quest.mst_quest_id>=10 && PlayerPrefsHelper.RegisterFlag == 0)
		{
			PlayerPrefsHelper.RegisterFlag = 1;
		}
		// Closing the message calls QuestInquire, which reloads the list with the claimed quest's
		// new state.
		MonoSingleton<DialogManager>.instance.modalDialog.Message (rewardText, string.Empty , QuestInquire);
	}



	private void OnShake()
	{
		// Shakes are ignored while shakeStatus is 2 or 3, so only one slide runs at a time.
		if(shakeStatus>1){
			return;
		}

		// From 0, a hit on Probability.IsHit(0.1f) slides to -848 and sets 3; otherwise the slide
		// goes to -228 and sets 2. From 1, it always slides to -848 and sets 2.
		float x=-228f;
		if(shakeStatus==0 )
		{
			if(Probability.IsHit(0.1f))
			{
				shakeStatus=3;
				x=-848;

			}
			else
			{
				shakeStatus=2;
			}
		}
		else if(shakeStatus==1){
			shakeStatus=2;
			x=-848;
		}
		else{
			shakeStatus=2;
		}
			
		// iTween calls OnCompleteNaviOut on this object by name, so the string must match the
		// method name.
		var hash = iTween.Hash("x", x, "islocal", true, "time", 0.28f, 
			"easetype", iTween.EaseType.easeInQuad,
			"oncompletetarget", this.gameObject, 
			"oncomplete", "OnCompleteNaviOut");

		iTween.MoveTo(this.navigator.charaPort.gameObject, hash);
	}

	private void OnCompleteNaviOut()
	{
		// Status 2 sends the navigator behind its siblings at index 0, and status 3 keeps it above
		// them at index 3, before it slides back to -128.
		if(shakeStatus==2){
			this.navigator.transform.SetSiblingIndex(0);
		}else{
			this.navigator.transform.SetSiblingIndex(3);
		}
		var hash2 = iTween.Hash("x", -128, "islocal", true, "time", 0.36f, 
			"easetype", iTween.EaseType.easeOutQuad,
			"oncompletetarget", this.gameObject, 
			"oncomplete", "OnCompleteNaviIn");

		iTween.MoveTo(this.navigator.charaPort.gameObject, hash2);
	}

	private void OnCompleteNaviIn()
	{
		// After the slide back, 2 returns to idle 0, while 3 becomes 1, so the next shake slides
		// far and then ends at 0.
		if(shakeStatus==2){
			shakeStatus=0;
		}else{
			shakeStatus=1;
		}


	}

	public void OnCloseDetailPanel(){
		// If the detail panel closes at step 1, sub-step 2, without starting a quest, the hint
		// returns to sub-step 1 and the arrow on quest 1's cell reappears.
		if(PlayerPrefsHelper.BeginnerHintProgress==1&&BeginnerHint.subProgress==2){
			if(firstQuestCellButton is QuestCellButton){
				BeginnerHint.subProgress=1;

				firstQuestCellButton.SetAllow(true);
			}
		}
	}

}
