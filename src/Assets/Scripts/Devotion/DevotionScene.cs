/*
 * Lists the player's characters as cell buttons, locks those that are abnormal, dead or on sortie,
 * and opens the seed panel when one is clicked. Start builds the list once and applies the saved
 * sort, and the sort dialog reuses ExecSort to reorder both characterCellButtons and the scroll
 * content. The clicked id is stored on GameManager for the seed panel to send, and OnDestroy
 * unsubscribes the click handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DevotionScene : MonoBehaviour
{

    [SerializeField, Header("Inspector")]
    private string sceneName;

    [SerializeField]
    private SceneTitle sceneTitle;

    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private Text charaCountText;

    [SerializeField]
    private SortOpenButton sortOpenButton;

    [Header("Prefab"), SerializeField]
    private CharacterCellButton characterCellButtonPrefab;

    [SerializeField, Header("Panel")]
    private Devotion.SelectDevotionSeedPanel SelectDevotionSeedPanel;

    /// <summary>
    /// Buttons in display order; ExecSort replaces it with the sorted list, and RemoveListeners
    /// walks it to unsubscribe.
    /// </summary>
    private List<CharacterCellButton> characterCellButtons = new List<CharacterCellButton>();

    void Start()
    {
        util.MonoSingleton<GameManager>.instance.InitMenuScene();
        sceneTitle.SetInformation(sceneName);

        sortOpenButton.Init(PlayerPrefsHelper.SortCharaDevotion, OnCloseSortDialog);
        CreateCharaList();
    }

    void OnDestroy()
    {
        RemoveListeners();
    }

    // キャラ一覧作成.
    private void CreateCharaList()
    {
        // Clears any existing children of the scroll content before spawning one button per
        // character.
        scrollRect.content.DestroyChildren();
        //-------- パーティーのキャラデータ --------.
        Dictionary<long, int> partyMembers = PartyDatabase.GetAllPartyMembers();

        //-------- マイキャラ情報取得 --------.
        List<long> sortieIds = CharacterDatabase.GetSortieIDs();

        //-------- マイキャラデータ取得 --------.
        List<common.Character> characters = CharacterDatabase.GetCharacters();

        charaCountText.text = "所持数　" + characters.Count + "/" + PlayerDatabase.GetPlayerInfoData()["max_unique_character_number"].ToString();

        for (int i = 0; i < characters.Count; i++)
        {
            CharacterCellButton button = scrollRect.content.InstantiateChild(characterCellButtonPrefab.gameObject)
                .GetComponent<CharacterCellButton>();
            characterCellButtons.Add(button);

            common.Character character = characters[i];

            //-------- パーティー番号 --------.
            int partyNo = -1;
            // partyNo stays -1 for a character in no party; otherwise it is the number stored for
            // that id.
            if (partyMembers.ContainsKey(character.id))
            {
                partyNo = partyMembers[character.id];
            }
            // Any one of the three checks below locks the cell.
            bool isLock = false;

            //-------- 強化ロック --------.
            if (character.IsAbnormal)
            {
                isLock = true;
            }

            //-------- 死亡中 --------.
            if (character.dead_flg != 0)
            {
                isLock = true;
            }
            //-------- 出陣中ロック --------.
            if (sortieIds.Contains(character.id))
            {
                isLock = true;
            }
            button.SetInformation(character, sortieIds.Contains(character.id), partyNo, isLock);

            button.OnClickCharacterCell += OnClick_DevotionInfoButton;
        }

        // Applies the sort saved in PlayerPrefs once all buttons exist, since ExecSort only
        // reorders buttons already in characterCellButtons.
        ExecSort(PlayerPrefsHelper.SortCharaDevotion);
    }

    public void OnClick_DevotionInfoButton(long characterId)
    {
        util.MonoSingleton<AudioManager>.instance.PlayYes();
        // The seed panel reads selectBaseCharacter when it posts the devotion request, so it must
        // be set before the panel is shown.
        util.MonoSingleton<GameManager>.instance.selectBaseCharacter = characterId;

        this.SelectDevotionSeedPanel.gameObject.SetActive(true);

        SelectDevotionSeedPanel.SetSeedNumText(TempleDatabase.GetMstSeedDataList());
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
            //-------- リスナーを削除 --------
            button.OnClickCharacterCell -= OnClick_DevotionInfoButton;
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
        PlayerPrefsHelper.SortCharaDevotion = buttonName;

        // ソートボタンに応じたキャラクターIDのリストを取得.
        var sortedIds = CharacterDatabase.GetCharacters(buttonName);

        // ソートしたキャラクーIDが該当するキャラクターボタンを順に格納.
        List<CharacterCellButton> list = new List<CharacterCellButton>();

        // Ids with no matching button are skipped, so the new list holds only the buttons found
        // for the sorted ids, in their order.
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
            // Sibling index starts at 1, leaving index 0 of the scroll content to whatever child
            // occupies it; e.g. the third sorted button goes to index 3.
            characterCellButtons[i].transform.SetSiblingIndex(i + 1);
        }
    }

    private CharacterCellButton SearchCharacterCellButton(long id)
    {
        for (int i = 0; i < characterCellButtons.Count; i++)
        {
            // Linear search by character id; returns null when no button matches.
            if (characterCellButtons[i].GetCharacter.id == id)
            {
                return characterCellButtons[i];
            }
        }
        return null;
    }
}
