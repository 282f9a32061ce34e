/*
 * Runs the gacha result screen from the values GachaScene left on GameManager. Start loads the
 * drawn character's master data and requests its portrait through an AssetBundleGetter instance.
 * It then sets up one door per server door value, fills the status panel and tells the panel
 * whether a retry is affordable. The frame rate is set to 60 at Awake and to 30 when this object
 * is disabled. A retry posts the same summon again and, on success, stores the new result and
 * loads GachaResult again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using util;

public class GachaResultScene : MonoBehaviour
{
    #region  SerializeField

    [SerializeField, HeaderAttribute("Inspector")]
    private GachaResult.GachaResultFusuma[] Fusuma;
    [SerializeField]
    private Image characterImage;
    [SerializeField]
    private Image characterCuntinImage;
    [SerializeField]
    private GachaResult.GachaResultStatus status;
    [HeaderAttribute("Prefabs")]
    public AssetBundleGetter assetBundleGetter;

    #endregion  SerializeField

    /// <summary>
    /// Read by OnCompleteCharaPortrait to pick this character's sprite from its dictionary.
    /// </summary>
    private int mst_character_id;

    private void Awake()
    {
        Application.targetFrameRate = 60;
    }

    private void OnDisable()
    {
        Application.targetFrameRate = 30;
    }

    private void Start()
    {
        MonoSingleton<AudioManager>.instance.PlayBGM("gachaplay", 0.95f);
        mst_character_id = MonoSingleton<GameManager>.instance.gachaMstCharacterID;
        common.Character mst_character = CharacterDatabase.GetMasterCharacter(mst_character_id);
        AssetBundleGetter getter = Instantiate<AssetBundleGetter>(assetBundleGetter);
        // The portrait sprite is applied in OnCompleteGetAB, not here.
        getter.Setup(def.AssetBundleType.chara_port, mst_character.asset_bundle_id.ToString(), OnCompleteGetAB);
        // Must run before the loop below, because SetRarity reads isEnd to change the last door's
        // culling mode.
        Fusuma[MonoSingleton<GameManager>.instance.gachaFusuma.Length - 1].isEnd = true;

        for (int i = 0; i < MonoSingleton<GameManager>.instance.gachaFusuma.Length; i++)
        {
            // Rarities are set only when the door count fits within Fusuma; door values are
            // 1-based, so a door value of 3 selects sprite index 2.
            if (MonoSingleton<GameManager>.instance.gachaFusuma.Length <= Fusuma.Length)
            {
                Fusuma[i].SetRarity(MonoSingleton<GameManager>.instance.gachaFusuma[i] - 1);
            }
        }
        this.status.SetInformation(mst_character);
        var gacha = GachaShopDatabase.GetSummonSeries(MonoSingleton<GameManager>.instance.mstSummonSeriesID);
        // The retry button's visibility is decided now, by comparing the series' cost with the
        // player's current balance.
        status.SetRetry(CheckValue(gacha));
    }

    private void OnCompleteGetAB(Object o)
    {
        // On null the images keep their current sprites; an object that is not a Sprite would set
        // them to null through the as cast.
        if (o == null)
        {
            return;
        }
        characterImage.sprite = o as Sprite;
        characterCuntinImage.sprite = o as Sprite;
    }

    /// <summary>
    /// Takes the sprite keyed by this character's id; a null dictionary or a missing id leaves both
    /// images unchanged.
    /// </summary>
    void OnCompleteCharaPortrait(Dictionary<int, Sprite> spriteDict)
    {
        if (spriteDict == null)
        {
            return;
        }
        if (!spriteDict.ContainsKey(mst_character_id))
        {
            return;
        }
        characterImage.sprite = spriteDict[mst_character_id];
        characterCuntinImage.sprite = spriteDict[mst_character_id];
    }

    public void OnClick_RetryGachaButton()
    {
        MonoSingleton<AudioManager>.instance.PlayYes();
        send.send_GachaDoSummon _GDS = new send.send_GachaDoSummon();
        // Reuses the series id that GachaScene stored, so the retry draws from the same series.
        _GDS.mst_summon_series_id = MonoSingleton<GameManager>.instance.mstSummonSeriesID;

        MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
        MonoSingleton<HttpManager>.instance.Post(URL.GACHA_DO_SUMMON, _GDS, GachaDoSummonCallback);
    }

    void GachaDoSummonCallback(string json)
    {
        MonoSingleton<DialogManager>.instance.waitDialog.Close();
        Debug.Log(json);

        response.response_GachaDoSummon _GDS;
        if (!ResponseHelper.CheckResponse<response.response_GachaDoSummon>(json, out _GDS, MonoSingleton<DialogManager>.instance.modalDialog))
        {
            return;
        }
        if (!GachaShopDatabase.Gacha(_GDS))
        {
            MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
            return;
        }
        MonoSingleton<GameManager>.instance.gachaMstCharacterID = _GDS.trn_character_stack.add[0].mst_character_id;
        MonoSingleton<GameManager>.instance.gachaRarity = (def.Rarity)_GDS.trn_character_stack.add[0].rare;
        MonoSingleton<GameManager>.instance.gachaFusuma = new int[_GDS.door.Length];
        _GDS.door.CopyTo(MonoSingleton<GameManager>.instance.gachaFusuma, 0);
        // Handled the same way as GachaScene's callback, except that the scene change passes true
        // as its second argument.
        MonoSingleton<GameManager>.instance.ChangeScene("GachaResult", true);
    }

    /// <summary>
    /// Returns true when the balance for the series' pay type covers use_point. RG adds charged and
    /// free RG, so a charge of 2 and free of 3 against a cost of 5 passes. Free and unknown pay
    /// types count as a balance of 1.
    /// </summary>
    private bool CheckValue(Gacha g)
    {

        int value = 0;
        var player = PlayerDatabase.GetPlayerData();
        switch (g.pay_type)
        {
            case def.GachaPayType.RG:
                value = player.charge_rg + player.free_rg;
                break;
            case def.GachaPayType.AdventurePoint:
                value = player.adventure_point;
                break;
            case def.GachaPayType.Ticket:
                value = GachaShopDatabase.GetTicketCount(g.mst_ticket_id);
                break;
            case def.GachaPayType.Free:
            default:
                value = 1;
                break;
        }
        if (g.use_point > value)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void ChangeScene(string sceneName)
    {
        MonoSingleton<GameManager>.instance.ChangeScene(sceneName, false);
    }

    public void OnClick_ReturnButton(string sceneName)
    {
        MonoSingleton<AudioManager>.instance.PlayReturn();
        ChangeScene(sceneName);
    }
}
