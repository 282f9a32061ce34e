/*
 * Builds the sortie log screen for the party and log order selected in GameManager. Start plays
 * music, shows the party name in the subtitle and adds one LogButton per log detail. When the
 * newest log (order 0) does not end in an End entry, it asks whether to fetch the log again. A yes
 * posts a retry request, deletes the latest stored log, writes the response through a
 * BattleFieldSQLWriter and rebuilds the list once writing completes.
 */
using BattleField;
using UnityEngine;
using UnityEngine.UI;

public class LogScene : MonoBehaviour
{
    [Header("Inspector")]
    [SerializeField]
    private ScrollRect scrollView;
    [SerializeField]
    private GameObject logButton;
    [SerializeField]
    private SubTitle subTitle;

    [Header("Prefabs")]
    [SerializeField]
    private BattleFieldSQLWriter battleFieldSQLWriter;

    /// <summary>
    /// Detail type of the last entry added by SetInformation; with no entries it keeps its earlier
    /// value, 0 on the first build.
    /// </summary>
    private int lastDetailType;

    void Start()
    {
        util.MonoSingleton<AudioManager>.instance.PlayBGM("expedition", 0.95f);

        common.Party partyData = PartyDatabase.GetPartyData(util.MonoSingleton<GameManager>.instance.selectPartyID);
        var strPartyName = def.defParty.GetPartyName(partyData.party_index);
        subTitle.SetInformation("◆出撃ログ　<size=24>" + strPartyName + "戦記</size>");

        // Has to run before the check below, which reads lastDetailType.
        SetInformation();

        if (util.MonoSingleton<GameManager>.instance.selectLogOrder == 0 && lastDetailType != (int)def.DungeonLogType.End)
        {
            util.MonoSingleton<DialogManager>.instance.modalDialog.Question("ログの再取得を行います\n\n※この処理には時間がかかります\n\nよろしいですか？", "ログ取得エラー", QuestionYesCallback, null);
        }
    }

    void SetInformation()
    {
        var ldl = DungeonDatabase.Get_local_dungeon_logs(util.MonoSingleton<GameManager>.instance.selectPartyID, util.MonoSingleton<GameManager>.instance.selectLogOrder);
        var details = DungeonDatabase.Get_local_dungeon_log_details(ldl.id);

        for (int i = 0; i < details.Length; i++)
        {
            var lb = scrollView.content.InstantiateChild<LogButton>(logButton, string.Empty);
            lb.SetInformation(details[i]);

            lastDetailType = details[i].detailType.Value;
        }
    }

    /// <summary>
    /// The wait dialog opened here is closed by DungeonStartCallback on failure or by
    /// OnCompleteSQLWrite on success.
    /// </summary>
    void QuestionYesCallback()
    {
        util.MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
        var param = new send.send_DungeonRetry();
        util.MonoSingleton<HttpManager>.instance.Post<send.send_DungeonRetry>(URL.DUNGEON_RETRY, param, DungeonStartCallback);
    }

    void DungeonStartCallback(string json)
    {
        Debug.Log(json);

        response.response_DungeonStart response_DungeonStart;
        // On a failed check only the wait dialog closes; no log is deleted or rewritten.
        if (!util.ResponseHelper.CheckResponse<response.response_DungeonStart>(json, out response_DungeonStart, util.MonoSingleton<DialogManager>.instance.modalDialog, false, true, null))
        {
            util.MonoSingleton<DialogManager>.instance.waitDialog.Close();
            return;
        }

        // The newest log's dungeon id is read before DeleteLatestLog removes that log, so this
        // order is required.
        util.MonoSingleton<GameManager>.instance.selectDungeonID = DungeonDatabase.Get_local_dungeon_logs(util.MonoSingleton<GameManager>.instance.selectPartyID, 0).mst_dungeon_id;
        DungeonDatabase.DeleteLatestLog(util.MonoSingleton<GameManager>.instance.selectPartyID);

        var writer = Instantiate(battleFieldSQLWriter);
        writer.SetInformation(response_DungeonStart, OnCompleteSQLWrite);
    }

    void OnCompleteSQLWrite()
    {
        util.MonoSingleton<DialogManager>.instance.waitDialog.Close();
        // Old buttons are removed before SetInformation adds buttons for the rewritten log, so
        // rows are not doubled.
        scrollView.content.DestroyChildren();
        SetInformation();
    }

    public void OnClick_ReturnButton()
    {
        util.MonoSingleton<AudioManager>.instance.PlayReturn();
        util.MonoSingleton<GameManager>.instance.UnloadScene("Log");
    }
}
