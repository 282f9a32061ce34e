/*
 * Runs the new-player registration form. Start pre-fills the name, clan and birthday fields. The
 * register button validates them, parses the birthday into a shared field and swaps the input
 * panel for a confirm panel. Confirming posts the registration; on success the reply is written to
 * the player database, the party is set up and an end panel appears whose button returns to Title.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using send;
using response;
using Dialog;
using util;

public class TutorialScene : MonoBehaviour
{
	[SerializeField] private InputField NameIuputField;
	[SerializeField] private InputField ClanNameInputField;
	[SerializeField] private InputField BirthYearInputField;
	[SerializeField] private InputField BirthMonthInputField;
	[SerializeField] private InputField BirthDayInputField;
	[SerializeField] private GameObject PanelInput;
	[SerializeField] private GameObject PanelConfirm;
	[SerializeField] private GameObject PanelEnd;
	[SerializeField] private Text textName;
	[SerializeField] private Text textClan;
	[SerializeField] private Text textBirth;
	
	/// <summary>
	/// Set by OnClick_RegisterButton and sent unchanged by OnClick_RegisterYesButton, so
	/// confirmation relies on a register click that passed validation.
	/// </summary>
	DateTime birthday;
	
	void Start()
	{
		this.NameIuputField.text = "無名の侍";
		this.ClanNameInputField.text = "無所属";
		DateTime date = DateTime.Now.AddDays(7); // 7DayはDefault値なので参照しない
		BirthYearInputField.characterLimit = 5; // dateに存在しない文字数(5文字)
		BirthMonthInputField.characterLimit = 3; // dateに存在しない文字数(3文字)
		BirthDayInputField.characterLimit = 3; // dateに存在しない文字数(3文字)
		BirthYearInputField.text = date.Year.ToString();
		BirthMonthInputField.text = date.Month.ToString();
		BirthDayInputField.text = date.Day.ToString();
		BirthYearInputField.characterLimit = 4; // dateにおける4文字
		BirthMonthInputField.characterLimit = 2; // dateにおける2文字
		BirthDayInputField.characterLimit = 2; // dateにおける2文字
	}
	
	public void OnClick_RegisterButton()
	{
		MonoSingleton<AudioManager>.instance.PlayYes();
		// An empty name or clan name is rejected before any other check.
		if (string.IsNullOrEmpty(this.NameIuputField.text) || string.IsNullOrEmpty(this.ClanNameInputField.text))
		{
			MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage("入力された文字は不正です");
			return;
		}

		// Rejects an apostrophe, backtick, percent sign, underscore or backslash anywhere in
		// either field.
		if (Regex.IsMatch(this.NameIuputField.text, @"['`%_\\]")
				|| Regex.IsMatch(this.ClanNameInputField.text, @"['`%_\\]"))
		{
			MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage("使用できない文字が含まれています\n再度入力を行ってください");
			return;
		}

		// The month and day are parsed as integers only after TryParse succeeds, because the ||
		// stops at the first true test; for example, the text "2000/2/30" fails TryParse and shows
		// the birthday error.
		string birthdayText = BirthYearInputField.text + "/" + BirthMonthInputField.text + "/" + BirthDayInputField.text;
		if ( false == DateTime.TryParse(birthdayText, out birthday )
				|| ( 12 < int.Parse(BirthMonthInputField.text) )
				|| ( 31 < int.Parse(BirthDayInputField.text) ) )
		{
			MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage("入力した誕生日が不正です");
			return;
		}

		this.PanelInput.SetActive(false);
		this.textName.text = this.NameIuputField.text;
		this.textClan.text = this.ClanNameInputField.text;
		// Only the month and day are shown for confirmation, though the full date with its year is
		// sent.
		this.textBirth.text = this.birthday.Month + "月" + this.birthday.Day + "日";
		this.PanelConfirm.SetActive(true);
	}

	public void OnClick_ReturnButton()
	{
		MonoSingleton<AudioManager>.instance.PlayReturn();
		this.PanelConfirm.SetActive(false);
		this.PanelInput.SetActive(true);
	}

	public void OnClick_RegisterYesButton()
	{
		MonoSingleton<AudioManager>.instance.PlayYes();
		// 通信中のGUI処理
		MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
		
		send.send_PlayerRegister send = new send.send_PlayerRegister();
		send.name = this.NameIuputField.text;
		send.clan_name = this.ClanNameInputField.text;
		send.clan_type = 1;
		send.birthday = this.birthday;
		MonoSingleton<HttpManager>.instance.Post<send.send_PlayerRegister>(URL.PLAYER_REGISTER, send, this.RegisterCallback);
	}

	private void RegisterCallback(string json)
	{
		MonoSingleton<DialogManager>.instance.waitDialog.Close();

		response.response_PlayerRegister response;
		// On failure the confirm panel stays open, so the player can press confirm again.
		if (!ResponseHelper.CheckResponse<response.response_PlayerRegister>(json, out response, MonoSingleton<DialogManager>.instance.modalDialog))
		{
			// レスポンスエラー時は終了
			return;
		}
		
		if (false == PlayerDatabase.Register(response.player_entry_result))
		{
			MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(ErrorType.WriteError, true);
			return;
		}

		// アナリティクス
		AnalyticsHelper.SetUserInfo(response.player_entry_result.trn_player.soul_id);

		// 初回起動日を保存
		PlayerPrefsHelper.CreateAccountDatetime = System.DateTime.Now.ToString("yyyy-MM-dd");

		// CharacterIdFromSync;
		PartyDatabase.GetInitCharacterIdforSync();

		// パーティー情報を更新
		PartyDatabase.InitPartyMembers();

		// The end panel replaces the confirm panel only after every local write above has run.
		this.PanelConfirm.SetActive(false);
		this.PanelEnd.SetActive(true);
	}
	
	public void OnClick_End()
	{
		MonoSingleton<AudioManager>.instance.PlayYes();
		MonoSingleton<GameManager>.instance.ChangeScene("Title", false);
	}

	/// <summary>
	/// Makes the given object the EventSystem's current selection.
	/// </summary>
	public void setForcus(GameObject go)
	{
		EventSystem.current.SetSelectedGameObject(go);
	}
}
