/*
 * Builds the start screen from the server's kouken point data and sends the player onward when the
 * start button is pressed. Start plays the login BGM, picks the first party and posts a KOUKEN_GET
 * request, and all screen setup waits for KoukenGetCallback. That callback stores the response in
 * GameManager's koukenPointBase first and only then fills the series gauges, the total, the reward
 * list and the navigator. SetKoukenPt reads per-series percentages back from that store, so the
 * store must be updated before it. On a failed response, or when no navigator leader is found,
 * GameManager's isChangeSceneBusy is cleared and setup stops.
 */
using UnityEngine;
using UnityEngine.UI;
using response;
using send;
using def;
using util;
using local;
using mst;

public class StartScene : MonoBehaviour
{
    [Header("Inspectors")]
    [SerializeField]
    private common.Navigator navigator;
    [SerializeField]
    private DungeonSeriesSet[] dungeonSeriesSet;
    [SerializeField]
    private Text totalKoukenPt;
    [SerializeField]
    private Slider totalKoukenPtSlider;
    [SerializeField]
    private ScrollRect rewardScrollRect;

    [Header("Prefabs")]
    [SerializeField]
    private Text textPrefab;

    // Use this for initialization
    private void Start ()
    {
        MonoSingleton<AudioManager>.instance.PlayBGM("login", 0.95f);
        MonoSingleton<GameManager>.instance.selectPartyID = PartyDatabase.GetFirstPartyID();
        MonoSingleton<HttpManager>.instance.Post<SendBase>(URL.KOUKEN_GET, new SendBase(), KoukenGetCallback);
    }

    // 結果を見て画面を表示するための一連の処理
    private void KoukenGetCallback(string json)
    {
        Debug.Log(json);
        // When CheckResponse fails, nothing on the screen is filled in and only the busy flag is
        // cleared.
        if (!ResponseHelper.CheckResponse<response_KoukenGet>(json, out var reData, MonoSingleton<DialogManager>.instance.modalDialog))
        {
            if (MonoSingleton<GameManager>.instance.isChangeSceneBusy)
            {
                MonoSingleton<GameManager>.instance.isChangeSceneBusy = false;
            }

            return;
        }
        MonoSingleton<GameManager>.instance.koukenPointBase.UpdateKoukenPointBase(reData.kouken_point, reData.trn_dungeon_kouken);
        MonoSingleton<GameManager>.instance.isBeginner = ExtensionNumber.ToBool(reData.beginner_flg);
        SetKoukenPt(reData);
        SetReward(reData);
        SetNavigator();
    }

    // 交友Pt情報の画面セット
    private void SetKoukenPt(response_KoukenGet rsp)
    {
        var normalSeriesIds = DungeonDatabase.GetNormalDungeonSeriesIds();
        // Gauges are matched to series ids by position, so dungeonSeriesSet needs at least as many
        // entries as there are normal series ids. Any extra entries are left untouched.
        for (int i = 0; i < normalSeriesIds.Length; ++i)
        {
            var seriesPercent = MonoSingleton<GameManager>.instance.koukenPointBase.GetSeriesPercent(normalSeriesIds[i]);
            dungeonSeriesSet[i].SetInformation(seriesPercent);
        }
        totalKoukenPt.text = rsp.kouken_point.ToCommaFormat() + " ポイント";
        // The slider takes the response's overall Percent, not the per-series values above.
        totalKoukenPtSlider.value = rsp.Percent;
        MonoSingleton<GameManager>.instance.koukenPointBase.MaxKoukenPoint = rsp.MaxKoukenPoint;
    }

    // 交友Pt報酬情報の画面セット
    private void SetReward(response_KoukenGet rsp)
    {
        var rewards = new StartKoukenReward[rsp.kouken_season.reward.Length];
        for (int i = 0; i < rsp.kouken_season.reward.Length; ++i)
        {
            var seasonReward = rsp.kouken_season.reward[i];
            // A reward counts as achieved once the player's total reaches its threshold. With 1500
            // points, a 1000-point reward is achieved and a 2000-point one is not.
            rewards[i] = new StartKoukenReward(seasonReward.kouken_point, seasonReward.description, rsp.kouken_point >= seasonReward.kouken_point);
        }
        for (int i = 0; i < rewards.Length; ++i)
        {
            var reward = rewards[i];
            // One Text is created under the scroll content for each reward, in the order the
            // server sent them. Achieved entries get a marker and yellow text.
            var text = rewardScrollRect.content.InstantiateChild<Text>(textPrefab.gameObject);
            string s = reward.kouken_pt.ToCommaFormat() + "ポイント\n";
            s += "　" + reward.reward_name;
            if (reward.isGet)
            {
                s += "（達成済！）";
                text.color = Color.yellow;
            }
            text.text = s;
        }
    }

    // ナビゲータのセット
    private void SetNavigator()
    {
        mst_Character leader = NavigatorDatabase.GetRandomPartyLeader();
        // With no leader the navigator is left unset, and the busy flag is cleared just as on a
        // failed response.
        if (leader == null)
        {
            if (MonoSingleton<GameManager>.instance.isChangeSceneBusy)
            {
                MonoSingleton<GameManager>.instance.isChangeSceneBusy = false;
            }

            return;
        }
        navigator.navigatorPlace = NavigatorPlace.Start;
        navigator.SetInformation(leader);
    }

    // ◆画面遷移
    public void OnClick_StratButton()
    {
        MonoSingleton<AudioManager>.instance.PlaySE("se_0004");
        // A pending continuation bonus comes first. Otherwise the player goes to the Capture
        // sub-scene when local captured characters exist, or straight to MyPage when there are
        // none.
        if (!PlayerPrefsHelper.IsContinuationBonus)
        {
            if (local_capture_characters.GetDatabaseCount() == 0)
            {
                MonoSingleton<GameManager>.instance.ChangeScene("MyPage");
            }
            else
            {
                MonoSingleton<GameManager>.instance.ChangeSubScene("Capture");
            }
        }
        else
        {
            MonoSingleton<GameManager>.instance.ChangeScene("ContinuationBonus");
        }
    }
}

// 交友ポイントの報酬の画面セット時に利用する一時的なクラス
class StartKoukenReward
{
    public int kouken_pt;
    public string reward_name;
    public bool isGet;

    /// <summary>
    /// Holds one season reward's threshold, its name and whether the current total has reached it,
    /// for SetReward's second loop.
    /// </summary>
    public StartKoukenReward(int kouken_pt, string reward_name, bool isGet)
    {
        this.kouken_pt = kouken_pt;
        this.reward_name = reward_name;
        this.isGet = isGet;
    }
}
