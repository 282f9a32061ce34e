/*
 * Handles entering a transfer password on the title screen. The input is checked locally and then
 * posted to the player load endpoint. On success the returned login id is stored. A message dialog
 * then runs TitleScene's start flow with player data sync switched on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using util;
using send;
using response;
using Dialog;

public class TitleChangeOverPanel : MonoBehaviour
{
    [SerializeField]
    [Header("Inspector")]
    private InputField PasswordInputField;

    [SerializeField]
    private TitleScene titleScene;

    void Start()
    {
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void OnClick_ChangeOverButton()
    {
        util.MonoSingleton<AudioManager>.instance.PlayYes();

        //半角英数以外は入力禁止
        if (!Regex.Match(PasswordInputField.text, @"^[a-zA-Z0-9]+$").Success)
        {
            // The pattern accepts only one or more ASCII letters or digits, so empty input also
            // lands here and no request is sent.
            util.MonoSingleton<DialogManager>.instance.modalDialog.Message("入力できるのは半角英数字のみです");
            return;
        }

        // The wait dialog stays up until PlayerLoadCallback closes it.
        util.MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
        send_PlayerLoad sendData = new send_PlayerLoad();
        sendData.password = PasswordInputField.text;
        util.MonoSingleton<HttpManager>.instance.Post(
            URL.PLAYER_LOAD, sendData, PlayerLoadCallback);

    }

    void PlayerLoadCallback(string json)
    {
        util.MonoSingleton<DialogManager>.instance.waitDialog.Close();

        response_PlayerLoad responseData;
        if (!ResponseHelper.CheckResponse<response_PlayerLoad>(json, out responseData))
        {
            // An empty response is shown as a connection error and an error flag as a wrong
            // transfer id. Any other failed check returns with no further dialog.
            if (string.IsNullOrEmpty(json))
            {
                util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.ConnectError);
            }
            else if (responseData.IsError)
            {
                util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage("引き継ぎIDが違います");
            }
            return;
        }

        //ログインIDを一時保存して、ダイアログ表示開始
        PlayerDatabase.SetLoginId(responseData.login_id);
        // The login id is stored before this dialog, so it is in place when the dialog's callback
        // starts the title flow.
        util.MonoSingleton<DialogManager>.instance.modalDialog.Message(
            "データ引き継ぎに成功しました" + System.Environment.NewLine + "タップで同期を開始します", "データ引き継ぎ", Execute_AfterChangeOver);
    }

    void Execute_AfterChangeOver(int n)
    {
        // The dialog's int argument is ignored; the sync flag is set before OnClick_StartButton is
        // called.
        PlayerPrefsHelper.IsPlayerDataSync = true;
        titleScene.OnClick_StartButton();
    }

    public void OnClick_ReturnButton()
    {
        util.MonoSingleton<AudioManager>.instance.PlayReturn();
        Close();
    }
}
