/*
 * Builds the gacha selection screen and starts a summon. Start reads every summon series, keeps
 * those GameManager reports as inside their time window, and for each one adds a GachaCell to the
 * main scroll view and an Indicator prefab, chosen by GetIndicatorType, to the indicator scroll
 * view. A gacha button posts a summon request for that cell's series. The callback then stores the
 * drawn character, its rarity and the door array on GameManager, where the GachaResult scene reads
 * them after the scene change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using util;
using System;

public class GachaScene : MonoBehaviour
{
    #region SerializeField

    [SerializeField, HeaderAttribute("Inspector")]
    private ScrollRect scrollView;
    [SerializeField]
    private ScrollRect indicatorScrollView;
    [SerializeField]
    private Indicator[] indicatorArray;

    [SerializeField, HeaderAttribute("Prefab")]
    private GachaCell gachaCell;

    #endregion SerializeField

    private List<Gacha> gachaList;
    /// <summary>
    /// These dates mark a series as permanent; a series whose start or end differs from them counts
    /// as limited in GetIndicatorType.
    /// </summary>
    static readonly private DateTime DEFAULT_START = new DateTime(2016, 01, 01, 0, 0, 0, DateTimeKind.Utc);
    static readonly private DateTime DEFAULT_END = new DateTime(2099, 12, 31, 0, 0, 0, DateTimeKind.Utc);


    private void Start()
    {
        MonoSingleton<AudioManager>.instance.PlayBGM("gachashop", 0.95f);
        MonoSingleton<GameManager>.instance.InitMenuScene();
        gachaList = GachaShopDatabase.GetSummonSeries();

        // Counts only the shown series, so indicator indices stay consecutive: if series 1 of 0..2
        // is out of time, series 0 and 2 get indices 0 and 1.
        int insertCount = 0;
        for (int i = 0; i < gachaList.Count; i++)
        {
            Gacha g = gachaList[i];
            if (!MonoSingleton<GameManager>.instance.CheckInTime(g.start_date, g.end_date))
            {
                continue;
            }

            GachaCell cell = Instantiate<GachaCell>(gachaCell);
            cell.name = gachaCell.name + g.mst_summon_series_id;
            cell.transform.SetParent(scrollView.content, false);
            cell.SetInformation(g);
            // The returned value indexes indicatorArray, so the prefabs there must be ordered like
            // def.GachaIndicatorType.
            Indicator indicator = Instantiate<Indicator>(indicatorArray[GetIndicatorType(g)]);
            indicator.name = "Indicator" + g.mst_summon_series_id;
            indicator.transform.SetParent(indicatorScrollView.content, false);
            indicator.index = insertCount;
            insertCount++;
            if (i == 0) {
                indicator.isOn = true;
            }
        }

    }

    private int GetIndicatorType(Gacha g) {
        def.GachaIndicatorType type;
        // DateTime.CompareTo compares ticks and ignores Kind; any difference, even one second,
        // makes the series Limit whatever its pay type.
        if (g.start_date.CompareTo(DEFAULT_START) != 0 || g.end_date.CompareTo(DEFAULT_END) != 0)
        {
            type = def.GachaIndicatorType.Limit;
        }
        else {
            switch(g.pay_type){
                case def.GachaPayType.Ticket:
                type = def.GachaIndicatorType.Ticket;
                break;
                case def.GachaPayType.AdventurePoint:
                type = def.GachaIndicatorType.AdventurePoint;
                break;
                // RG and every other pay type, Free included, share the RG indicator.
                default:
                type = def.GachaIndicatorType.RG;
                break;
            }
        }
        return (int)type;
    }

    public void ChangeSubScene(string sceneName)
    {
        MonoSingleton<GameManager>.instance.ChangeSubScene(sceneName);
    }

    public void OnClick_ReturnButton(string sceneName)
    {
        MonoSingleton<AudioManager>.instance.PlayReturn();
        ChangeSubScene(sceneName);
    }

    public void OnClick_GachaButton(GachaCell cell)
    {
        MonoSingleton<AudioManager>.instance.PlayYes();

        send.send_GachaDoSummon _GDS = new send.send_GachaDoSummon();
        _GDS.mst_summon_series_id = cell.gacha.mst_summon_series_id;
        // Kept on GameManager so the result scene can retry the same series and look up its cost.
        MonoSingleton<GameManager>.instance.mstSummonSeriesID = cell.gacha.mst_summon_series_id;
        MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
        MonoSingleton<HttpManager>.instance.Post(URL.GACHA_DO_SUMMON, _GDS, GachaDoSummonCallback);
    }

    void GachaDoSummonCallback(string json)
    {
        // The wait dialog is closed before any check, so it is gone on both the error path and the
        // success path.
        MonoSingleton<DialogManager>.instance.waitDialog.Close();
        Debug.Log(json);

        response.response_GachaDoSummon _GDS;
        if (!ResponseHelper.CheckResponse<response.response_GachaDoSummon>(json, out _GDS, MonoSingleton<DialogManager>.instance.modalDialog))
        {
            return;
        }
        // Applies the response to the local database; if that fails, the flow stops here with a
        // write error and no scene change.
        if (!GachaShopDatabase.Gacha(_GDS))
        {
            MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
            return;
        }
        // Only the first added character is shown; the door array is copied into a fresh array on
        // GameManager rather than referenced.
        MonoSingleton<GameManager>.instance.gachaMstCharacterID = _GDS.trn_character_stack.add[0].mst_character_id;
        MonoSingleton<GameManager>.instance.gachaRarity = (def.Rarity)_GDS.trn_character_stack.add[0].rare;
        MonoSingleton<GameManager>.instance.gachaFusuma = new int[_GDS.door.Length];
        _GDS.door.CopyTo(MonoSingleton<GameManager>.instance.gachaFusuma, 0);
        MonoSingleton<GameManager>.instance.ChangeScene("GachaResult", false);
    }
}
