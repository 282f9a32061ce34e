/*
 * Lets the player pick a character to pair with the base character held in
 * GameManager.selectBaseCharacter, and reports the pick through
 * GameManager.selectMaterialCharacter before unloading itself. Start loads the characters, party
 * assignments, sortie ids and first party leader, and shows the base character on its own.
 * CreateCharaList then builds one cell per other character, and ExecSort orders the cells by the
 * saved sort key. characterCellButtons is the shared list that sorting, listener removal and
 * destruction all walk through. Coming back from the Status scene rebuilds the list through
 * OnSceneResume.
 */
using common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using util;

public class CharaListScene : MonoBehaviour
{
    // ------------ インスペクタ参照用 --------------
    [SerializeField, Header("Inspectors")] private SubTitle subTitle;                           // サブタイトル
    [SerializeField] private ScrollRect scrollView;                                             // キャラクター一覧
    [SerializeField] private Text charaCountText;                                               // キャラ数
    [SerializeField] private SortOpenButton sortOpenButton;                                     // ソートボタン
    [SerializeField] private GameObject notRequiredText;                                        // 育成対象なしメッセージ
    [SerializeField] private RectTransform iconContainer;                                       // アイコンコンテナ
    [SerializeField] private Text baseCharaName;                                                // ベースキャラクター名
    [SerializeField] private Button soubiButton;
    [SerializeField] private Button removeButton;
    [SerializeField, Header("Prefab")] private CharacterCellButton characterCellButtonPrefab;   // キャラクターボタン

    // ------------ メンバー変数 ------------
    List<Character> characterList;                                                              // キャラクター一覧
    /// <summary>
    /// Maps a character id to its party number; characters missing from it get -1, which means no
    /// party.
    /// </summary>
    Dictionary<long, int> belongParties;                                                        // 配属パーティ
    List<long> sorties;                                                                         // アクティブキャラクター
    /// <summary>
    /// Used twice: to disable the remove button when the leader is the base, and to leave the
    /// leader out of the list when there is no base.
    /// </summary>
    long firstPartyLeader;                                                                      // 1部隊目の隊長
    List<CharacterCellButton> characterCellButtons = new List<CharacterCellButton>();           // ボタンリスト

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        // 志士編成
        subTitle.SetInformation("◆部隊編成　<size=24>部隊に編成する志士を選択してください</size>");

        //ソートの初期化
        sortOpenButton.Init(PlayerPrefsHelper.SortCharaParty, OnCloseSortDialog);

        // 仲間一覧を取得
        characterList = CharacterDatabase.GetCharacters();

        // 配属部隊を取得
        belongParties = PartyDatabase.GetAllPartyMembers();

        // アクティブキャラを取得
        sorties = CharacterDatabase.GetSortieIDs();

        // 1部隊目の隊長
        firstPartyLeader = PartyDatabase.GetFirstPartyLeader().id;

        // キャラ数
        charaCountText.text = "所持数　" + characterList.Count + "/" +
            PlayerDatabase.GetPlayerInfoData()["max_unique_character_number"].ToString();

        // ベースキャラ取得
        Character baseCharacter = CharacterDatabase.GetCharacterData(GameManager.instance.selectBaseCharacter);

        // ベースキャラが部隊長の場合は志士外し選択禁止
        if (GameManager.instance.selectBaseCharacter == firstPartyLeader)
        {
            // The first party leader cannot be removed from the base slot.
            removeButton.interactable = false;
        }

        // An id of 0 or less means no base is set; both buttons are then made non-interactable but
        // are still shown below.
        if (baseCharacter.id > 0)
        {
            // ベース志士のパーティ番号
            int base_chara_party_index = -1;
            if (belongParties.ContainsKey(baseCharacter.id))
            {
                base_chara_party_index = belongParties[baseCharacter.id];
            }

            // ベースキャラアイコン生成
            CharacterCellButton btn = iconContainer.InstantiateChild<CharacterCellButton>(characterCellButtonPrefab.gameObject);
            // The base icon is display-only: DestroyButton removes its Button and stops the face
            // image from catching raycasts.
            btn.DestroyButton();
            btn.SetInformation(baseCharacter, sorties.Contains(baseCharacter.id), base_chara_party_index, false);

            // ベースキャラテキスト
            baseCharaName.text = baseCharacter.NameAndLevel;
        }
        // ベースキャラがない場合は外すボタンを操作できないようにする
        else
        {
            soubiButton.interactable = false;
            removeButton.interactable = false;
        }

        // キャラクター一覧生成
        CreateCharaList();

        // ボタン表示
        soubiButton.gameObject.SetActive(true);
        removeButton.gameObject.SetActive(true);
    }

    void OnEnable()
    {
        // Subscribed only while enabled; OnDisable removes the same handler, so a disabled scene
        // does not react to resumes.
        GameManager.instance.OnSceneResume += OnSceneResume;
    }

    void OnDisable()
    {
        GameManager.instance.OnSceneResume -= OnSceneResume;
    }

    /// <summary>
    /// Each cell was subscribed one by one, so each handler is detached when this object is
    /// destroyed.
    /// </summary>
    void OnDestroy()
    {
        RemoveListeners();
    }

    /// <summary>
    /// キャラクター一覧生成
    /// </summary>
    void CreateCharaList()
    {
        // Skips the base character and, when there is no base (id 0), the first party leader.
        // Every other character gets a cell, is counted, and is tracked in characterCellButtons.
        // Example: five characters with one of them as base give four cells.
        long base_chara_id = GameManager.instance.selectBaseCharacter;

        // 育成対象数カウンタ
        int count = 0;

        // キャラをループ
        for (int i = 0; i < characterList.Count; i++)
        {
            Character c = characterList[i];

            // ベースキャラと同じIDなら飛ばす
            if (base_chara_id == c.id) continue;

            // ベースキャラが未所持の場合は隊長を飛ばす
            if (base_chara_id == 0L && c.id == firstPartyLeader) continue;

            // カウント
            count++;

            // アイコン生成
            CharacterCellButton btn = scrollView.content.InstantiateChild<CharacterCellButton>(characterCellButtonPrefab.gameObject);
            characterCellButtons.Add(btn);

            // パーティ番号
            int party_index = -1;
            if (belongParties.ContainsKey(c.id))
            {
                party_index = belongParties[c.id];
            }

            //スプライトのセット
            btn.SetInformation(c, sorties.Contains(c.id), party_index, false);

            // キャラクターボタン押下イベント
            btn.OnClickCharacterCell += OnClickCharaListCell;
        }

        // Sorts with the saved key, so a rebuilt list keeps the player's last order.
        ExecSort(PlayerPrefsHelper.SortCharaParty);

        // 育成対象がない場合はメッセージ表示
        notRequiredText.SetActive(count == 0);
    }

    /// <summary>
    /// Only a return from Status rebuilds the list; other resumes leave it as it is.
    /// </summary>
    void OnSceneResume(string prevScene)
    {
        if (prevScene == "Status")
        {
            RefreshLock();
        }
    }

    /// <summary>
    /// Listeners are removed before the buttons are destroyed; then the character list is reloaded
    /// and the cells rebuilt. Party and sortie data are not reloaded here.
    /// </summary>
    private void RefreshLock()
    {
        RemoveListeners();
        DestroyButtons();
        characterList = CharacterDatabase.GetCharacters();
        CreateCharaList();
    }

    /// <summary>
    /// 戻るボタン押下時
    /// </summary>
    public void OnClick_ReturnButton()
    {
        //決定
        AudioManager.instance.PlayReturn();

        // 素材選択していた仲間のIDをクリア
        GameManager.instance.selectMaterialCharacter = -1;

        GameManager.instance.UnloadScene("CharaList");
    }

    /// <summary>
    /// 外すボタン押下時
    /// </summary>
    public void OnClick_RemoveButton()
    {
        //いいえ
        AudioManager.instance.PlayNo();

        // The value 0 tells a removal apart from a cancel, which sets -1, and from a pick, which
        // stores the chosen character's id.
        GameManager.instance.selectMaterialCharacter = 0;
        GameManager.instance.UnloadScene("CharaList");
    }

    /// <summary>
    /// ベースキャラクターアイコン押下時
    /// </summary>
    public void OnClick_SoubiButton()
    {
        //決定
        AudioManager.instance.PlayYes();
        // Opens Status additively for the base character, so this scene stays loaded underneath
        // it.
        GameManager.instance.selectStatusCharacter = GameManager.instance.selectBaseCharacter;
        GameManager.instance.AdditiveScene("Status");
    }

    /// <summary>
    /// 仲間一覧押下時
    /// </summary>
    void OnClickCharaListCell(long trn_character_stack_id)
    {
        //決定
        AudioManager.instance.PlayYes();

        // 素材にするキャラを保持
        GameManager.instance.selectMaterialCharacter = trn_character_stack_id;
        GameManager.instance.UnloadScene("CharaList");
    }

    void OnCloseSortDialog(string buttonName)
    {
        ExecSort(buttonName);
    }

    /// <summary>
    /// Saves the key, asks the database for ids in that order, and rebuilds characterCellButtons by
    /// matching each id to an existing cell; ids with no cell, such as the base, are skipped. Each
    /// cell then shows its sort value and is moved to sibling index i + 1, which leaves index 0 to
    /// the child that comes before the cells.
    /// </summary>
    void ExecSort(string buttonName)
    {
        PlayerPrefsHelper.SortCharaParty = buttonName;

        List<CharacterCellButton> sortedButtons = new List<CharacterCellButton>();
        List<long> sortList = CharacterDatabase.GetCharacters(buttonName);
        foreach (long id in sortList)
        {
            CharacterCellButton hit = SearchCharacterCellButton(id);
            if (hit)
                sortedButtons.Add(hit);
        }
        characterCellButtons.Clear();
        characterCellButtons = sortedButtons;

        for (int i = 0; i < characterCellButtons.Count; i++)
        {
            characterCellButtons[i].SetSort(buttonName);
            characterCellButtons[i].transform.SetSiblingIndex(i + 1);
        }
    }

    /// <summary>
    /// Linear search by character id; returns null when no cell matches.
    /// </summary>
    CharacterCellButton SearchCharacterCellButton(long id)
    {
        for (int i = 0; i < characterCellButtons.Count; i++)
        {
            if (characterCellButtons[i].GetCharacter.id == id)
            {
                return characterCellButtons[i];
            }
        }
        return null;
    }

    void RemoveListeners()
    {
        for (int i = 0; i < characterCellButtons.Count; i++)
        {
            CharacterCellButton btn = characterCellButtons[i];
            // Skips entries whose objects are already destroyed, which Unity's overloaded null
            // check treats as false.
            if (!btn)
                continue;

            btn.OnClickCharacterCell -= OnClickCharaListCell;
        }
    }



    void DestroyButtons()
    {
        for (int i = 0; i < characterCellButtons.Count; i++)
        {
            ExtensionGameObject.Destroy(characterCellButtons[i].gameObject);
        }
        characterCellButtons.Clear();
    }
}
