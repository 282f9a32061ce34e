/*
 * Settings scene. Start loads the BGM and SE volumes into the sliders, attaches pointer-click
 * handlers to the return-notification and vibration toggles, and sets each toggle and its ON/OFF
 * label from the stored preferences. The slider and toggle handlers push changes to the audio
 * manager, the notification helper or the DeviceShake preference, and keep the labels in step. The
 * forced-return button asks for confirmation and posts a request. It then updates the local party
 * data and clears all dungeon logs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using response;
using util;
using Dialog;

public class SettingScene : MonoBehaviour {
	[Header("Inspector")]
	[SerializeField]
	private SubTitle subTitle = null;
	
	[SerializeField]
	private Slider bgmSlider = null;
	[SerializeField]
	private Slider seSlider = null;

	[SerializeField]
	private Toggle returnNotificationToggle = null;
	[SerializeField]
	private Text returnNotificationText = null;

	[SerializeField]
	private Toggle deviceShakeToggle = null;
	[SerializeField]
	private Text deviceShakeText = null;
	

	private void Start() {
		MonoSingleton<GameManager>.instance.InitMenuScene();
		subTitle.SetInformation("◆各種設定　<size=24>お好みの設定をしてください</size>");

		//sliderの値を初期設定
		bgmSlider.value = MonoSingleton<AudioManager>.instance.GetBGMVolume();
		// The sliders start from the audio manager's current volumes.
		seSlider.value = MonoSingleton<AudioManager>.instance.GetSEVolume();

		//トグルのイベントをセット
		//イベントトリガー追加
		EventTrigger returnNotificationTrigger = returnNotificationToggle.GetComponent<EventTrigger>();
		EventTrigger.Entry returnNotificationEntry = new EventTrigger.Entry();
		returnNotificationEntry.eventID = EventTriggerType.PointerClick;
		returnNotificationEntry.callback.AddListener((eventData) => {
			this.OnChange_ReturnNotification(eventData);
			});

		returnNotificationTrigger.triggers.Add(returnNotificationEntry);
		
		
		// Same pointer-click wiring for the vibration toggle.
		EventTrigger deviceShakeTrigger = deviceShakeToggle.GetComponent<EventTrigger>();
		EventTrigger.Entry deviceShakeEntry = new EventTrigger.Entry();
		deviceShakeEntry.eventID = EventTriggerType.PointerClick;
		deviceShakeEntry.callback.AddListener((eventData) => {
			this.OnChange_DeviceShake(eventData);
		});

		deviceShakeTrigger.triggers.Add(deviceShakeEntry);

		// 帰城通知のOnClickイベント
		// -------------------------
		// local_push=0
		// OFF
		// local_push=1
		// ON
		if (PlayerPrefsHelper.NotificationLocal == 0) {
			returnNotificationText.text = "OFF";
			returnNotificationToggle.isOn = false;
		} else {
			returnNotificationText.text = "ON";
			returnNotificationToggle.isOn = true;
		}

		// バイブレーション
		// -------------------------
		// device_shake=0
		// OFF
		// device_shake=1
		// ON
		if (PlayerPrefsHelper.DeviceShake == 0) {
			deviceShakeText.text = "OFF";
			deviceShakeToggle.isOn = false;
		} else {
			deviceShakeText.text = "ON";
			deviceShakeToggle.isOn = true;
		}
	}

	private void OnChange_ReturnNotification(BaseEventData eventData) {
		MonoSingleton<AudioManager>.instance.PlayYes();

		// The notification setting is saved through NotificationHelper, while vibration below is
		// written directly to PlayerPrefsHelper.
		NotificationHelper.SetLocalPush(returnNotificationToggle.isOn);

		if (returnNotificationToggle.isOn) {
			returnNotificationText.text = "ON";
		} else {
			returnNotificationText.text = "OFF";
		}
	}

	private void OnChange_DeviceShake(BaseEventData eventData) {
		MonoSingleton<AudioManager>.instance.PlayYes();

		// Stores 1 for on and 0 for off, matching the check in Start.
		if (deviceShakeToggle.isOn) {
			PlayerPrefsHelper.DeviceShake = 1;
			deviceShakeText.text = "ON";
		} else {
			PlayerPrefsHelper.DeviceShake = 0;
			deviceShakeText.text = "OFF";
		}
	}

	public void OnValueChange_BGMVolume() {
		// Passes the slider value to the audio manager on every change.
		MonoSingleton<AudioManager>.instance.ChangeBGMVolume(bgmSlider.value);
	}

	public void OnValueChange_SEVolume() {
		MonoSingleton<AudioManager>.instance.ChangeSEVolume(seSlider.value);
	}

	public void OnValueChange_ReturnNotificationToggle(bool isOn) {
		MonoSingleton<AudioManager>.instance.PlayYes();

		// Reads the toggle's isOn rather than the argument, doing the same work as the
		// pointer-click handler.
		NotificationHelper.SetLocalPush(returnNotificationToggle.isOn);

		if (returnNotificationToggle.isOn) {
			returnNotificationText.text = "ON";
		} else {
			returnNotificationText.text = "OFF";
		}
	}

	public void OnValueChange_DeviceShakeToggle(bool isOn) {
		MonoSingleton<AudioManager>.instance.PlayYes();

		// Reads the toggle rather than the argument, the same as OnChange_DeviceShake.
		if (deviceShakeToggle.isOn) {
			PlayerPrefsHelper.DeviceShake = 1;
			deviceShakeText.text = "ON";
		} else {
			PlayerPrefsHelper.DeviceShake = 0;
			deviceShakeText.text = "OFF";
		}
	}

	public void OnClick_ForceReturnButton() {
		MonoSingleton<AudioManager>.instance.PlayYes();
		// Execute_ForceReturnButton runs only if the player confirms the question dialog.
		MonoSingleton<DialogManager>.instance.modalDialog.Question("<color=#FF0000>※部隊強制帰還を実施すると全部隊の出撃状態がリセットされます。帰還した状態で結果を確認していない場合は、アイテムや経験値等も全て破棄され獲得できなくなります。また全部隊の出撃ログも全てクリアされます。</color>\n\n本当に部隊の強制帰還を行いますか？", "強制帰還確認", Execute_ForceReturnButton);
	}

	/// <summary>
	/// 部隊強制帰還ボタン処理
	/// </summary>
	private void Execute_ForceReturnButton() {
		// データ送信
		// -------------------------
		MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
		// 送信
		send.SendBase send = new send.SendBase();
		// The request carries only base data, and the reply goes to PlayerPartyWaitCallback.
		MonoSingleton<HttpManager>.instance.Post(URL.PLAYER_PARTYWAIT, send, PlayerPartyWaitCallback);
	}

	public void PlayerPartyWaitCallback(string json) {
		MonoSingleton<DialogManager>.instance.waitDialog.Close();
		response_PlayerPartyWait response;
		if (!util.ResponseHelper.CheckResponse(json, out response, MonoSingleton<DialogManager>.instance.modalDialog, isSerialization:true)) {
			return;
		}
		// プレイヤーデータの更新
		if (!PlayerDatabase.PartyWait(response)) {
			MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(ErrorType.WriteError);
			return;
		}
		// ダンジョンログの削除
		if (!DungeonDatabase.AllLogDelete()) {
			MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(ErrorType.WriteError);
			return;
		}
		MonoSingleton<DialogManager>.instance.modalDialog.Message("全部隊を強制帰還しました");
	}

	public void OnClick_ReturnButton() {
		MonoSingleton<AudioManager>.instance.PlayReturn();
		// Always returns to the Option sub scene.
		MonoSingleton<GameManager>.instance.ChangeSubScene("Option");
	}
}
