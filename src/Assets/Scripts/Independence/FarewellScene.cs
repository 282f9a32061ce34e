/*
 * Lets the player select up to SELECT_MAX characters for farewell, shows the coin they would
 * yield, confirms, posts the request and opens CheckFarewellPanel with the result. The selection
 * lives in selectCharacters as ids in click order; RefreshSelected pushes that order to the cell
 * buttons and recomputes the coin total. Refresh clears the selection and rebuilds the list, while
 * a return from the Status scene rebuilds the list but keeps the selection. beforeGameCoin is
 * captured when the request is sent so the callback can compute the gain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using response;

public class FarewellScene : MonoBehaviour
{
    /// <summary>
    /// Maximum number of characters selectable for one request.
    /// </summary>
    private const int SELECT_MAX = 10;

    [SerializeField, Header("Inspectors")]
    private SubTitle subTitle;

    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private Text charaCountText;

    [SerializeField]
    private Button farewellButton;

    [SerializeField]
    private SortOpenButton sortOpenButton;

    [SerializeField]
    private Text moneyText;

    [SerializeField, Header("Panels")]
    private CheckFarewellPanel checkFarewellPanel;

    [SerializeField, Header("Prefabs")]
    private CharacterCellButton characterCellButtonPrefab;

    /// <summary>
    /// Player's game_coin when the request was sent; IndependenceCallback subtracts it from the new
    /// total.
    /// </summary>
    private long beforeGameCoin;

    /// <summary>
    /// 旅立ちさせた場合に入手する銭貨の量
    /// </summary>
    private int farewellGameCoin;

    private List<CharacterCellButton> characterCellButtons = new List<CharacterCellButton>();
    /// <summary>
    /// Selected character ids in click order; the index becomes the number shown on each cell.
    /// </summary>
    private List<long> selectCharacters = new List<long>();

    void Start()
    {
        util.MonoSingleton<GameManager>.instance.InitMenuScene();
        subTitle.SetInformation("◆旅立ち　<size=24>志士を選択してください</size>");

        sortOpenButton.Init(PlayerPrefsHelper.SortCharaFarewell, OnCloseSortDialog);

        this.Refresh();
    }

    void OnSceneResume(string prevScene)
    {
        // Only a return from the Status scene triggers a rebuild that keeps the selection.
        if (prevScene == "Status")
        {
            this.RefreshLock();
        }
    }

    public void Refresh()
    {
        // Disables the farewell button because the selection is about to be emptied.
        farewellButton.interactable = false;
        selectCharacters.Clear();
        // Listeners must be removed while characterCellButtons still holds the old buttons, before
        // the list is cleared.
        RemoveListeners();
        characterCellButtons.Clear();
        this.CreateCharaList();
    }

    private void RefreshLock()
    {
        RemoveListeners();
        characterCellButtons.Clear();
        this.CreateCharaList();

        // Reapplies the kept selection to the new buttons and recomputes the coin total.
        RefreshSelected();
    }

    /// <summary>
    /// 選択されたキャラクター情報を更新.
    /// </summary>
    private void RefreshSelected()
    {
        //-------- 選択キャラ数が0人の時は押下不可.
        farewellButton.interactable = selectCharacters.Count > 0;

        //-------- キャラ選択 --------.
        for (int i = 0; i < characterCellButtons.Count; i++)
        {
            var button = characterCellButtons[i];
            // IndexOf gives -1 for an unselected id and the 0-based click position otherwise, e.g.
            // the second id chosen gets 1.
            button.SetSelectNum(selectCharacters.IndexOf(button.GetID));
        }
        // The coin total is recalculated from the whole selection on every change and kept in
        // farewellGameCoin for the confirmation dialog.
        CharacterDatabase.GetFarewellGameCoin(selectCharacters, out farewellGameCoin);
        moneyText.text = farewellGameCoin.ToCommaFormat();
    }

    void OnEnable()
    {
        // The subscription is paired with OnDisable, so only an enabled scene receives
        // scene-resume events.
        util.MonoSingleton<GameManager>.instance.OnSceneResume += OnSceneResume;
    }

    void OnDisable()
    {
        util.MonoSingleton<GameManager>.instance.OnSceneResume -= OnSceneResume;
    }

    void OnDestroy()
    {
        RemoveListeners();
    }

    // キャラ一覧作成.
    private void CreateCharaList()
    {
        scrollRect.content.DestroyChildren();
        //-------- パーティーのキャラデータ --------.
        var partySet = PartyDatabase.GetAllPartyMembers();

        //-------- マイキャラ情報取得 --------.
        List<long> sortieIds = CharacterDatabase.GetSortieIDs();

        //-------- マイキャラデータ取得 --------.
        List<common.Character> characters = CharacterDatabase.GetCharacters();

        charaCountText.text = "所持数　" + characters.Count + "/" + PlayerDatabase.GetPlayerInfoData()["max_unique_character_number"].ToString();

        // 現在選択されているパーティのリーダーを取得
        var leader = PartyDatabase.GetFirstPartyLeader();

        for (int i = 0; i < characters.Count; i++)
        {
            CharacterCellButton button = scrollRect.content.InstantiateChild(characterCellButtonPrefab.gameObject)
                .GetComponent<CharacterCellButton>();
            characterCellButtons.Add(button);

            common.Character character = characters[i];

            //-------- パーティー番号 --------.
            int partyNo = -1;
            if (partySet.ContainsKey(character.id))
            {
                partyNo = partySet[character.id];
            }

            // Starts from the character's own lock flag; the leader of the first party is locked
            // as well.
            bool isLock = character.IsLock;

            //-------- パーティーリーダー --------.
            if (character.id == leader.id)
            {
                isLock = true;
            }

            // A kept selection is dropped when the character has become locked by its own flag;
            // being the leader alone does not remove it.
            if (selectCharacters.IndexOf(character.id) >= 0 && character.IsLock)
            {
                selectCharacters.Remove(character.id);
            }

            button.SetInformation(character, sortieIds.Contains(character.id), partyNo, isLock);

            button.OnClickCharacterCell += OnClickCharaListCell;
        }

        // Reapplies the saved farewell sort once all buttons exist.
        ExecSort(PlayerPrefsHelper.SortCharaFarewell);
    }

    /// <summary>
    /// 選択した志士のIDの配列を書き換え.
    /// </summary>
    /// <param name="trn_character_stack_id"></param>
    private void OnClickCharaListCell(long trn_character_stack_id)
    {
        util.MonoSingleton<AudioManager>.instance.PlayYes();
        // 志士IDの選択状態を判定.選択済なら配列から抜く
        int selectIndex = selectCharacters.IndexOf(trn_character_stack_id);

        // An unselected id is added unless SELECT_MAX ids are already chosen, in which case a
        // message is shown and nothing changes; a selected id is removed.
        if (selectIndex < 0)
        {
            if (selectCharacters.Count >= SELECT_MAX)
            {
                util.MonoSingleton<DialogManager>.instance.modalDialog.Message("一度に" + SELECT_MAX + "人までしか" + System.Environment.NewLine + "選択できません");
                return;
            }
            selectCharacters.Add(trn_character_stack_id);
        }
        else
        {
            selectCharacters.Remove(trn_character_stack_id);
        }

        RefreshSelected();
    }

    public void OnClick_Farewell()
    {
        util.MonoSingleton<AudioManager>.instance.PlayYes();
        string body = "以下の志士を旅立ちさせます" + "\n\n" + "<size=24>";
        // 志士リストから情報参照
        for (int i = 0; i < selectCharacters.Count; i++)
        {
            common.Character c = CharacterDatabase.GetCharacterData(selectCharacters[i]);
            // Each character line shows its rarity enum name followed by its name and level.
            body += ((def.Rarity)c.rare).ToString() + "　　";
            body += c.NameAndLevel + "\n";
        }
        body += "</size>" + "<color=yellow>" + "※旅立ちさせた志士はいなくなります" + "</color>" + "\n\n";
        // The total is wrapped in a colour tag built from the game's coin colour string.
        body += "<color=" + def.GameSystem.GetCoinHtmlString(def.CoinType.game_coin) + ">";
        body += "合計 銭貨 : " + farewellGameCoin.ToCommaFormat() + " 枚" + "</color>";
        body += "\n\n" + "よろしいですか？";

        // 問答ウィンドウ表示
        util.MonoSingleton<DialogManager>.instance.modalDialog.Question(
            body, "旅立ち確認",
            QuestionYesCallback
        );
    }

    // 「はい」が押されたときの処理
    private void QuestionYesCallback()
    {
        util.MonoSingleton<AudioManager>.instance.PlayYes();

        // Captured before the request so the gain can be computed from the response's new total.
        this.beforeGameCoin = PlayerDatabase.GetPlayerData().game_coin;

        // 旅立ちAPI送信
        util.MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
        // 送信パラメータ定義
        send.send_Independence param = new send.send_Independence(selectCharacters);

        //-------- マイ武将・武器・防具・装飾品を旅立ちさせる --------.
        util.MonoSingleton<HttpManager>.instance.Post<send.send_Independence>(URL.INDEPENDENCE, param,
            IndependenceCallback);
    }

    private void IndependenceCallback(string json)
    {
        util.MonoSingleton<DialogManager>.instance.waitDialog.Close();

        response.response_Independence rsp;
        // A failed check returns after the wait dialog is closed, leaving the scene unchanged.
        if (!util.ResponseHelper.CheckResponse(json, out rsp, util.MonoSingleton<DialogManager>.instance.modalDialog, updateOfflineCode: false))
        {
            return;
        }

        //-------- 旅立ち結果で、Database上処理があるなら --------.
        if (!TempleDatabase.Farewell(rsp))
        {
            // A database write failure shows an error, but processing continues and the result
            // panel still opens.
            util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
        }

        // The gain is the new total minus the captured total, e.g. 1,000 before and 1,500 after
        // gives 500.
        long addGameCoin = rsp.trn_player.Game_coin - this.beforeGameCoin;

        //-------- 旅立ち結果を表示 --------.
        checkFarewellPanel.Open(rsp, addGameCoin);
    }


    /// <summary>
    /// 選択キャラのリスナーを削除する.
    /// </summary>
    private void RemoveListeners()
    {
        //-------- 郷屋敷キャラリストの取得 --------.
        for (int i = 0; i < characterCellButtons.Count; i++)
        {
            CharacterCellButton button = characterCellButtons[i];
            if (!button)
                continue;
            //-------- リスナーを削除 --------.
            button.OnClickCharacterCell -= OnClickCharaListCell;
        }
    }

    public void ChangeSubScene(string sceneName)
    {
        util.MonoSingleton<GameManager>.instance.ChangeSubScene(sceneName);
    }

    /// <summary>
    /// ソートウィンドウ閉じた時のイベント処理.
    /// </summary>
    /// <param name="buttonName"></param>
    private void OnCloseSortDialog(string buttonName)
    {
        ExecSort(buttonName);
    }

    private void ExecSort(string buttonName)
    {
        // Saves the chosen sort so the next Start reuses it.
        PlayerPrefsHelper.SortCharaFarewell = buttonName;

        // ソートボタンに応じたキャラクターIDのリストを取得.
        var sortedIds = CharacterDatabase.GetCharacters(buttonName);

        // ソートしたキャラクーIDが該当するキャラクターボタンを順に格納.
        List<CharacterCellButton> list = new List<CharacterCellButton>();

        // Ids with no matching button are skipped, so the list ends up holding only the buttons
        // found, in sorted order.
        foreach (long id in sortedIds)
        {
            var cellButton = SearchCharacterCellButton(id);
            if (!cellButton)
            {
                continue;
            }
            list.Add(cellButton);
        }

        // キャラクターボタンリストを入れ替え
        characterCellButtons.Clear();
        characterCellButtons = list;

        // スポーン順を変更
        for (int i = 0; i < characterCellButtons.Count; i++)
        {
            characterCellButtons[i].SetSort(buttonName);
            // Sibling indexes start at 1, leaving index 0 of the content alone.
            characterCellButtons[i].transform.SetSiblingIndex(i + 1);
        }
    }

    private CharacterCellButton SearchCharacterCellButton(long id)
    {
        for (int i = 0; i < characterCellButtons.Count; i++)
        {
            // Linear search by character id; returns null when none matches.
            if (characterCellButtons[i].GetCharacter.id == id)
            {
                return characterCellButtons[i];
            }
        }
        return null;
    }

    public void OnClick_ReturnButton()
    {
        util.MonoSingleton<AudioManager>.instance.PlayReturn();
        // Returns to the Temple sub-scene.
        ChangeSubScene("Temple");
    }
}
