/*
 * Drives the sortie request for the battlefield map scene. OnClick_DungeonStart shows the
 * connecting dialog, saves the chosen items unless called from the last-dungeon button, and posts
 * the start request. DungeonStartCallback checks the response, records the start, and hands the
 * data to a new SQL writer. OnCompleteSQLWrite then closes the dialog, advances the beginner hint
 * and plays the sortie animation. The waiting dialog stays open across all three steps, and each
 * failure path in the callback closes it.
 */
using UnityEngine;

public class BattleFieldMapScene : MonoBehaviour
{
    [SerializeField, Header("Inspectors")] BattleField.BattleFieldMapCheckDungeonPanel battleFieldCheckDungeonPanel;
    [SerializeField] SortieAnimationPanel sortieAnimationPanel;
    [SerializeField, Header("Prefabs")] BattleField.BattleFieldSQLWriter battleFieldSQLWriter;

    void Start()
    {
        util.MonoSingleton<GameManager>.instance.InitMenuScene();

        //BGM
        util.MonoSingleton<AudioManager>.instance.PlayBGM("battlefield", 0.95f);
    }

    /// <summary>
    /// ダンジョン開始ボタン
    /// </summary>
    public void OnClick_DungeonStart(bool fromLastDungeonButton = false)
    {
        //出撃前の通信中
        util.MonoSingleton<DialogManager>.instance.waitDialog.Connecting();

        //手持ちアイテムの保存
        if (fromLastDungeonButton == false)
        {
            // Saves the confirmation panel's current item counts; the confirmation panel's sortie
            // button calls this method with false, so that path always saves.
            battleFieldCheckDungeonPanel.SaveLocalPartyItems();
        }

        //送信クラス作成
        send.send_DungeonStart sendData = new send.send_DungeonStart();

        //ダンジョン開始IDの取得
        //クリア済みの場合、プレイせずにクリア画面のみ表示することを想定している為
        //毎回IDを問い合わせる

        util.MonoSingleton<HttpManager>.instance.Post(URL.DUNGEON_START, sendData, DungeonStartCallback);
    }

    /// <summary>
    /// ダンジョン開始の応答を受けたら呼ばれるメソッド
    /// </summary>
    void DungeonStartCallback(string json)
    {
        //レスポンス格納
        Debug.Log(json);
        response.response_DungeonStart responseData;

        //異常な場合は通信ウィンドウを閉じて処理を終了する
        if (!util.ResponseHelper.CheckResponse(json, out responseData, util.MonoSingleton<DialogManager>.instance.modalDialog, false, true, null))
        {
            // A failed check closes the waiting dialog and stops; the modal dialog is handed to
            // CheckResponse along with the response text.
            util.MonoSingleton<DialogManager>.instance.waitDialog.Close();
            return;
        }

        //ダンジョン開始処理を行うか確認
        if (!DungeonDatabase.DungeonStart(responseData))
        {
            util.MonoSingleton<DialogManager>.instance.waitDialog.Close();
            // A false result from DungeonStart is reported as a write error after the waiting
            // dialog is closed.
            util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
            return;
        }

        //戦闘を管理するSQLファイルの作成（CreateDatabase.cs 中で行っていた処理を移行）
        BattleField.BattleFieldSQLWriter sqlWriter = Instantiate(this.battleFieldSQLWriter);
        // OnCompleteSQLWrite is passed as the writer's completion callback, so the waiting dialog
        // stays up until the writer calls it.
        sqlWriter.SetInformation(responseData, OnCompleteSQLWrite);
    }

    /// <summary>
    /// SQLLiteにバトル記録が終了したら呼ばれるメソッド
    /// </summary>
    void OnCompleteSQLWrite()
    {
        //通信ウィンドウ削除
        util.MonoSingleton<DialogManager>.instance.waitDialog.Close();

        //はじめてヒントチェック
        if (PlayerPrefsHelper.BeginnerHintProgress == 2 &&
            BeginnerHint.subProgress == 5 && util.MonoSingleton<GameManager>.instance.selectDungeonID == 1001)
        {
            // Completes the battlefield hint stage after the dungeon 1001 sortie: progress moves
            // to 3 and the sub-step restarts at 1.
            PlayerPrefsHelper.BeginnerHintProgress = 3;
            BeginnerHint.subProgress = 1;
        }

        //ダンジョン開始アニメーション再生
        sortieAnimationPanel.Open();
    }

    //Return
    public void OnClick_ReturnButton()
    {
        util.MonoSingleton<AudioManager>.instance.PlayReturn();

        //戻る
        util.MonoSingleton<GameManager>.instance.ChangeSubScene("MyPage");
    }
}
