/*
 * Runs the present box screen. Start builds one tab per configured name, with a click trigger that
 * calls SelectTab, and then requests the list. GetMessageListCallback adds a row for each returned
 * box, with received presents moved to the end, applies the current filter, and enables the bulk
 * button only when some present is still receivable. Clicking a row fetches its detail by message
 * id and opens the detail panel, remembering the row in presentCellButton. The Yes handler, or the
 * confirmed bulk question, then posts a receive for one id or for all receivable ids; after the
 * success message is confirmed, the list is cleared and reloaded from page 1.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Present;

using response;
using send;
using def;
using util;

public class PresentScene : MonoBehaviour {

	[SerializeField][HeaderAttribute("Inspector")] SubTitle subTitle;
	[SerializeField] string[] tabName;
	[SerializeField] GameObject tabLayout;
	[SerializeField] ScrollRect scrollView;
	[SerializeField] PresentCellButton cellButton;
	[SerializeField] PresentDetailPanel detailPanel;
	[SerializeField] Button bulkButton;
	
    //一応置くが贈物はページング処理しない
    int 		page = 1;
    int 		MAX_PAGE = 6;
    				
	/// <summary>
	/// Set when a page comes back empty; after that, LoadPresentList sends no further request.
	/// </summary>
	bool isPresentListEnd = false;
	/// <summary>
	/// Message ids gathered by OnClick_BulkButton and sent when the bulk question is confirmed.
	/// </summary>
	List<string> presentList = new List<string>();

	PresentCellButton presentCellButton;
	PresentFilter currentFilter;

	[SerializeField][HeaderAttribute("Prefab")] TabToggle tabToggle;
	
	void Start() {

		MonoSingleton<GameManager>.instance.InitMenuScene();
		subTitle.SetInformation("◆贈物　<size=24>受け取る贈物を選択してください</size>");

		//タブ従う
		for (int i=0;i<tabName.Length;i++) {
			// Each tab's index is its position in tabName, and SelectTab casts it to
			// PresentFilter, so the tab order must match that enum.
			TabToggle toggle = UnityEngine.Object.Instantiate(tabToggle);
			toggle.name = tabToggle.name + i;
			toggle.SetInformation(i, tabName[i]);
			toggle.transform.SetParent(tabLayout.transform, false);
			var eventTrigger = toggle.GetComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerClick;
			
			entry.callback.AddListener( (eventData) => { 
				SelectTab(eventData); 
			});
			eventTrigger.triggers.Add(entry);
		}

		LoadPresentList();
	}
	
	void SelectTab(BaseEventData eventData) 
	{
		MonoSingleton<AudioManager>.instance.PlaySelect();
		
		// The tab is found from the event system's selected object rather than from the trigger's
		// own sender.
		TabToggle target = eventData.selectedObject.GetComponent<TabToggle>();
		currentFilter = (PresentFilter)target.index;
		FilteringList(currentFilter);
	}

	void FilteringList(PresentFilter filter) 
	{
		// All shows every row again; any other filter only hides rows, namely received presents
		// and already read messages.
		if (filter == PresentFilter.All) { 
			for (int i=0;i<scrollView.content.transform.childCount;i++) {
				scrollView.content.GetChild(i).gameObject.SetActive(true);
			}
		} else {
			for (int i=0;i<scrollView.content.transform.childCount;i++) {
				PresentCellButton pcb = scrollView.content.GetChild(i).GetComponent<PresentCellButton>();
				if (pcb.box.PresentType == PresentType.Present) {
					if (pcb.box.PresentStatus == PresentStatus.Received) {
						pcb.gameObject.SetActive(false);
					}
				} else {
					if (pcb.box.PresentStatus == PresentStatus.AlreadyRead) {
						pcb.gameObject.SetActive(false);
					}
				}
			}
		}
	}
	
	public void OnClick_ReturnButton()
	{
		MonoSingleton<AudioManager>.instance.PlayReturn();
		ChangeSubScene("MyPage");
	}
	
	public void ChangeSubScene(string sceneName) 
	{
		MonoSingleton<GameManager>.instance.ChangeSubScene(sceneName);
	}
	/*
	 * 贈物ページのリスト読み込み
	 * */
	public void LoadPresentList()
	{
		// 読み込み終わっている場合は処理しない
		if (isPresentListEnd) return;

		//まだ「通信中」ダイアログが開いていない場合のみ 
		if (!MonoSingleton<GameManager>.instance.isChangeSceneBusy) {
			MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
		}
		
		// A list request sends the page with message id 0; Onclick_PresentBox sends page 0 with a
		// message id for a detail request on the same URL.
		send_GetMessage data = new send_GetMessage(page, 0);
		MonoSingleton<HttpManager>.instance.Post(URL.GET_MESSAGE, data, GetMessageListCallback);
	}

	void GetMessageListCallback(string json) 
	{
		// The wait dialog is closed only when this screen opened it; the busy flag is cleared on
		// both failure and success.
		if (!MonoSingleton<GameManager>.instance.isChangeSceneBusy) {
			MonoSingleton<DialogManager>.instance.waitDialog.Close();
		}
		
		response_GetMessage res;
		if (!ResponseHelper.CheckResponse(json, out res, MonoSingleton<DialogManager>.instance.modalDialog)) {
			MonoSingleton<GameManager>.instance.isChangeSceneBusy = false;
			return;
		}
		
		// An empty page marks the end of the list; rows are still built from it, which adds none.
		if (res.message_list.item.Length == 0)  {
			isPresentListEnd = true;
		}
		
		int receivableCount = 0;
		List<MessageBox> received = new List<MessageBox>(); 
		List<MessageBox> list = new List<MessageBox>();
		foreach (MessageBox box in res.message_list.item) {
			if (box.PresentStatus == PresentStatus.Received) {
				received.Add(box);
			} else {
				list.Add(box);
			}
		}
		// Received presents go after all others, and the server's order is kept within each group;
		// for example [A received, B new, C read] becomes [B, C, A].
		list.AddRange(received);
		
		foreach (MessageBox box in list) {
			var pcb = UnityEngine.Object.Instantiate(cellButton);
			
			pcb.transform.SetParent(scrollView.content, false);
			pcb.SetInformation(box);
			
			// Counts presents not yet received; this count decides whether the bulk button can be
			// pressed.
			if (box.PresentType == PresentType.Present && box.PresentStatus != PresentStatus.Received)  receivableCount++;
		}
		// Reapplied because newly created rows are active.
		FilteringList(currentFilter);
		
		if (receivableCount == 0) {
			bulkButton.interactable = false;
		} else {
			bulkButton.interactable = true;
		}
		
		MonoSingleton<GameManager>.instance.isChangeSceneBusy = false;
	}

	static int CompareReceived(MessageBox a, MessageBox b) 
	{
		if (a.PresentStatus != PresentStatus.Received && b.PresentStatus == PresentStatus.Received) return -1;
		DateTime da = DateTime.Parse(a.regist_date);
		DateTime db = DateTime.Parse(b.regist_date);
		return DateTime.Compare(da, db);
	}
	
	public void NextMessageList(BaseEventData eventData)
	{
		// 読み込み終わっている場合は読み込まない
		if (isPresentListEnd) return;
	}

	public void Onclick_PresentBox(PresentCellButton pcb)
	{
		presentCellButton = pcb;
		
		// 効果音再生
		MonoSingleton<AudioManager>.instance.PlayYes();
		
		MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
		send_GetMessage data = new send_GetMessage(0, pcb.box.message_id);
		MonoSingleton<HttpManager>.instance.Post(URL.GET_MESSAGE, data, GetMessageDetailCallback);
	}

	void GetMessageDetailCallback(string json) 
	{
		MonoSingleton<DialogManager>.instance.waitDialog.Close();
		
		response_GetMessage res;
		if (!ResponseHelper.CheckResponse(json, out res, MonoSingleton<DialogManager>.instance.modalDialog)) {
			return;
		}
		
		// Uses the row remembered in Onclick_PresentBox, so that method must have run first.
		if (presentCellButton.box.PresentType == PresentType.Present) {
			detailPanel.Present(presentCellButton.box, res.message_detail);
		} else {
			detailPanel.Message(presentCellButton.box, res.message_detail);
		}
		
		// The row's view flag is updated from the detail, so its icon and status mark are redrawn
		// after it is opened.
		presentCellButton.UpdateInformation(res.message_detail.view_flg);
	}

	// はいボタンが押された時の動作
	public void OnClick_YesButton()
	{
		// 効果音再生
		MonoSingleton<AudioManager>.instance.PlayYes();

		detailPanel.Close();
		MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
		// Sends only the message id of the row whose detail was last opened.
		send_PresentReceive data = new send_PresentReceive(new string[] { presentCellButton.box.message_id.ToString() });
		MonoSingleton<HttpManager>.instance.Post(URL.PRESENT_RECEIVE, data, PresentReceiveCallback);
	}

	void PresentReceiveCallback(string json) 
	{
		MonoSingleton<DialogManager>.instance.waitDialog.Close();
		Debug.Log(json);

		response_PresentReceive res;
		if (!ResponseHelper.CheckResponse(json, out res, MonoSingleton<DialogManager>.instance.modalDialog)) {
			return;
		}

		// A result_flg of 0 is shown as a failure, and the local data and the list are left
		// unchanged.
		if (res.message_item_get_result.result_flg == 0) {
			MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage("贈物を受け取れませんでした", string.Empty, false, null);
			return;
		}
		
		// Rewards are applied locally before the user data is refreshed; a write failure stops
		// before the success message, so the list is not reloaded.
		if (!RewardDatabase.Reward(res.message_item_get_result)) {
			MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError, true, null);
			return;
		}
		
		
		//所持許容数オーバー時にnullが返ってくるのでそれは無視して表示する
		string message = "贈物を受け取りました";
		if (res.message_item_get_result.item_string != null) {
			message += "\n\n" + res.message_item_get_result.item_string;
		}

		MonoSingleton<MenuManager>.instance.UpdateUserData();
		
		// The list is reloaded only after this message is confirmed, through
		// ConfirmMessageCallback.
		MonoSingleton<DialogManager>.instance.modalDialog.Message(message, "", ConfirmMessageCallback);
	}

	public void ConfirmMessageCallback(int n)
	{
		page = 1;
		// Every row is destroyed before reloading so that none are duplicated, and page goes back
		// to 1.
		scrollView.content.transform.DestroyChildren();
		LoadPresentList();
	}

	// 受け取り可能な贈り物を一括で受け取る
	public void OnClick_BulkButton()
	{
		MonoSingleton<AudioManager>.instance.PlayYes();

		presentList.Clear();
		// Rows hidden by the filter are included, because enumerating a Transform also yields
		// inactive children.
		foreach (Transform child in scrollView.content) {
			PresentCellButton pcb = child.GetComponent<PresentCellButton>();
			if (pcb.box.PresentType == PresentType.Present && pcb.box.PresentStatus != PresentStatus.Received) {
				presentList.Add(pcb.box.message_id.ToString());
			}
		}
			
		// Nothing is sent unless the question is confirmed; ConfirmBulkPresentCallback then posts
		// the ids gathered here.
		MonoSingleton<DialogManager>.instance.modalDialog.Question("贈物を一括で受け取りますか？", "", ConfirmBulkPresentCallback, null);
	}

	void ConfirmBulkPresentCallback()
	{
		MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
		// Shares PresentReceiveCallback with single receipt, so the same checks and reload follow.
		send_PresentReceive data = new send_PresentReceive(presentList.ToArray());
		MonoSingleton<HttpManager>.instance.Post(URL.PRESENT_RECEIVE, data, PresentReceiveCallback);
	}
}
