/*
 * Player profile panel. Open fills the name, organisation name, birthday and soul ID from the
 * local player record, and hides the main panel; Close reverses that. The name and the
 * organisation name each switch between an info view and an edit view. Submitting checks the
 * input, posts it to the server, and only after a successful response updates the displayed text
 * and returns to the info view. The displayed texts therefore hold the last confirmed values,
 * which new input is compared against.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using util;
using Dialog;
using def;
using System;
using common;
using send;
using response;

public class PlayerInfo : MonoBehaviour {

	[SerializeField]
	private InputField NameInputField;

	[SerializeField]
	private InputField ClanNameInputField;

	[SerializeField]
	private Button ChangeNameButton = null;
	[SerializeField]
	private Button ChangeClanButton = null;
	
	[SerializeField]
	private GameObject EditName=null;
	[SerializeField]
	private GameObject EditClan = null;

	[SerializeField]
	private GameObject InfoName = null;
	[SerializeField]
	private GameObject InfoClan = null;
	
	[SerializeField]
	private Text textClan = null;

	[SerializeField]
	private Text textName = null;
	[SerializeField]
	private Text textBirth = null;
	[SerializeField]
	private Text textSoulId = null;

	[SerializeField]
	private GameObject MainPanel = null;
	
   
	void Start() {
		
	}

	public void Open() {
		MonoSingleton<AudioManager>.instance.PlayYes();

		// Both rows start in info mode on every Open, which discards any edit view left open.
		EditName.SetActive(false);
		EditClan.SetActive(false);
		InfoName.SetActive(true);
		InfoClan.SetActive(true);

		DataRow player = PlayerDatabase.GetPlayerInfoData();
		
		DateTime date;
		// The text and the input field get the same value, so an untouched input matches the
		// displayed text.
		textName.text = NameInputField.text = player["name"].ToString();
		textClan.text = ClanNameInputField.text = player["clan_name"].ToString();

		// If parsing fails, date keeps its default value and the birthday shows as 1月1日.
		DateTime.TryParse(player["birthday"].ToString(), out date);
		textBirth.text = date.Month + "月" + date.Day + "日";
		textSoulId.text = player["soul_id"].ToString();
		this.gameObject.SetActive(true);
		// The main panel stays hidden while this panel is shown, and Close turns it back on.
		this.MainPanel.SetActive(false);
	}

	public void Close() {
		this.MainPanel.SetActive(true);
		this.gameObject.SetActive(false);
	}

	public void OnClick_ReturnButton() {
		MonoSingleton<AudioManager>.instance.PlayReturn();
		Close();
	}

	public void OnClick_ChangeName() {
		MonoSingleton<AudioManager>.instance.PlayYes();
		// Input that equals the displayed name leaves edit mode without sending a request.
		if (textName.text == NameInputField.text) {
			closeCallbackChangeName();
			return;
		}
		// Input containing any of ' ` % _ or \ is rejected with an error message, and the edit
		// view stays open.
		if (!(Regex.IsMatch(NameInputField.text, @"['`%_\\]"))) {
		  MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
		  send_ChangeName send = new send_ChangeName(NameInputField.text);
		  MonoSingleton<HttpManager>.instance.Post(URL.CHANGE_NAME, send, ChangeNameCallback);
		} else {
			MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage("使用できない文字が含まれています\n再度入力を行ってください");
		}
	}

	/// <summary>
	/// Empty data only closes the wait dialog; the edit view stays open and the displayed name does
	/// not change.
	/// </summary>
	public void ChangeNameCallback(string data) {
		MonoSingleton<DialogManager>.instance.waitDialog.Close();
		if (!string.IsNullOrEmpty(data)) {
			response_ChangeName response;
			if (!ResponseHelper.CheckResponse(data, out response, MonoSingleton<DialogManager>.instance.modalDialog, isSerialization: true)) {
				return;
			}
			// The displayed name changes only here, after the server accepted it.
			textName.text = NameInputField.text;
			MonoSingleton<DialogManager>.instance.modalDialog.Message("局長の名前を変更しました", closeCallback: closeCallbackChangeName);
		}
	}

	/// <summary>
	/// The int parameter is not read; its default lets OnClick_ChangeName call this with no
	/// argument.
	/// </summary>
	public void closeCallbackChangeName(int i=0) {
		EditName.SetActive(false);
		InfoName.SetActive(true);
	}

	public void closeCallbackChangeClan(int i=0) {
		EditClan.SetActive(false);
		InfoClan.SetActive(true);	
	}

	public void OnClick_ChangeClan() {
		MonoSingleton<AudioManager>.instance.PlayYes();
		// Same flow as OnClick_ChangeName, applied to the organisation name.
		if (textClan.text == ClanNameInputField.text) {
			closeCallbackChangeClan();
			return;
		}
		if (!(Regex.IsMatch(ClanNameInputField.text, @"['`%_\\]"))) {
		  MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
		  send_ChangeClanName send = new send_ChangeClanName(ClanNameInputField.text);
		  MonoSingleton<HttpManager>.instance.Post(URL.CHANGE_CLAN, send, ChangeClanCallback);
		} else {
			MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage("使用できない文字が含まれています\n再度入力を行ってください");
		}
	}

	public void ChangeClanCallback(string data) {
		MonoSingleton<DialogManager>.instance.waitDialog.Close();
		if (!string.IsNullOrEmpty(data)) {
			// The reply is checked with the same response type that the name change uses.
			response_ChangeName response;
			if (!ResponseHelper.CheckResponse(data, out response, MonoSingleton<DialogManager>.instance.modalDialog, isSerialization: true)) {
				return;
			}
			textClan.text = ClanNameInputField.text;
			MonoSingleton<DialogManager>.instance.modalDialog.Message("組織名を変更しました", closeCallback: closeCallbackChangeClan);
		}
	}	

	public void OnClick_EditClanNameButton() {
		MonoSingleton<AudioManager>.instance.PlayYes();
		// Swaps the info row for the input row; the input keeps whatever was last typed or set by
		// Open.
		InfoClan.SetActive(false);
		EditClan.SetActive(true);
	}
	
	public void OnClick_EditNameButton() {
		MonoSingleton<AudioManager>.instance.PlayYes();
		InfoName.SetActive(false);
		EditName.SetActive(true);
	}
}
