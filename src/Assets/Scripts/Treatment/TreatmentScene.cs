/*
 * Runs the treatment screen. It lists characters that are abnormal or in a dead state other than
 * 3, lets the player select up to ten, prices the selection and posts it to the treatment
 * endpoint. The selection lives in selectCharacters, and characterCellButtons holds the cells
 * currently built. Every rebuild unsubscribes the old cells, recreates them and sorts them. A
 * successful response updates the local character rows and hands the results to
 * TreatmentDirectStage, whose dialog later calls Refresh to start over.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Dialog;
using def;
using send;
using response;
using util;

public class TreatmentScene : MonoBehaviour
{
    [SerializeField]
    [Header("Inspector")]
    private SubTitle subTitle;

    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private Button treatmentButton;

    [SerializeField]
    private SortOpenButton sortOpenButton;

    [SerializeField]
    private GameObject notRequiredText;

    [SerializeField]
    private Text moneyText;

    [SerializeField]
    [Header("Panel")]
    private Treatment.TreatmentDirectStage directStage;

    [SerializeField]
    [Header("Prefab")]
    private CharacterCellButton characterCellButtonPrefab;

    /// <summary>
    /// Upper limit of characters per treatment request, enforced in OnClickCharaListCell.
    /// </summary>
    private const int SELECT_MAX = 10;
    /// <summary>
    /// Total cost of the current selection, set by RefreshPrice and used by the confirm message and
    /// the coin check.
    /// </summary>
    private int price;
	private List<CharacterCellButton> characterCellButtons = new List<CharacterCellButton> ();
    /// <summary>
    /// Selected character ids in selection order; a cell's position in this list is its displayed
    /// selection number.
    /// </summary>
    private List<long> selectCharacters = new List<long>();

    void Start()
    {
        util.MonoSingleton<GameManager>.instance.InitMenuScene();

        subTitle.SetInformation("◆治療　<size=24>治療する志士を選択してください</size>");
        sortOpenButton.Init(PlayerPrefsHelper.SortCharaTreatment, OnCloseSortDialog);

        Refresh();
    }

    void OnSceneResume(string prevScene)
    {
        // Only a return from the Status sub scene rebuilds the list, and it keeps the current
        // selection.
        if (prevScene == "Status")
        {
            RefreshLock();
        }
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    public void Refresh()
    {
        // A full reset: the selection is cleared and the button disabled before the list is
        // rebuilt.
        treatmentButton.interactable = false;
        selectCharacters.Clear();
        RemoveListeners();
        characterCellButtons.Clear();
        CreateCharaList();

        // Beginners are shown free treatment; for others the money text starts at 0 because
        // nothing is selected.
        if (!util.MonoSingleton<GameManager>.instance.isBeginner)
        {
            moneyText.text = "0";
        }
        else
        {
            moneyText.text = "治療無料！";
        }

        util.MonoSingleton<MenuManager>.instance.UpdateTempleCount();
    }

    /// <summary>
    /// ロック状態のみ更新
    /// </summary>
    void RefreshLock()
    {
        // Listeners are removed before the list is cleared, so old cells no longer call
        // OnClickCharaListCell. CreateCharaList then drops locked ids from the selection, and the
        // two refresh calls update the button, the numbers and the price.
        RemoveListeners();
        characterCellButtons.Clear();
        CreateCharaList();
        RefreshSelected();
        RefreshPrice();
    }

    /// <summary>
    /// 選択状態更新
    /// </summary>
    void RefreshSelected()
    {
        treatmentButton.interactable = selectCharacters.Count > 0;

        foreach (CharacterCellButton cell in characterCellButtons)
        {
            // IndexOf gives -1 for unselected cells and 0, 1 and so on for selected ones; the
            // second pick gets index 1.
            cell.SetSelectNum(selectCharacters.IndexOf(cell.GetID));
        }
    }

    void RefreshPrice()
    {
        price = 0;

        // For beginners, price stays 0 and the money text is left as Refresh set it.
        if (!util.MonoSingleton<GameManager>.instance.isBeginner)
        {
            for (int i = 0; i < selectCharacters.Count; i++)
            {
                common.Character data = CharacterDatabase.GetCharacterData(selectCharacters[i]);
                price += data.getTreatmentCost();
            }
            moneyText.text = price.ToString();
        }
    }

    void OnEnable()
    {
        // Subscribed only while enabled and removed in OnDisable, so a disabled scene ignores
        // resume events.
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

    /// <summary>
    /// キャラ一覧生成
    /// </summary>
    void CreateCharaList()
    {
        scrollRect.content.DestroyChildren();
        // Maps character id to party number; characters missing from it get party number -1 below.
        Dictionary<long, int> allPartyMembers = PartyDatabase.GetAllPartyMembers();         //パーティ編成されているキャラクターの登録状況を参照したいのでパーティデータベースから取得する

        //出陣中の人を取得
        List<long> sortieIds = CharacterDatabase.GetSortieIDs();

        //キャラデータからボタンをリスト生成していく
        // 状態異常キャラだけでなく
        // 死亡していても非状態異常なら表示するように
        List<common.Character> characters = CharacterDatabase.GetCharacters();
		int showNumber = 0;
        for (int i = 0; i < characters.Count; ++i)
        {
            // A character is listed when abnormal, or when not abnormal but with dead_flg other
            // than 0 and 3. With dead_flg 2 and no abnormality it is listed; with dead_flg 3 and
            // no abnormality it is not.
            common.Character data = characters[i];

            // 生存していて状態異常でない場合は除外
            if ((data.IsAbnormal == false) && (data.dead_flg == 0))
            {
                continue;
            }
            // 「重篤」で状態異常でない場合は除外
            if ((data.dead_flg == 3) && (data.IsAbnormal == false))
            {
                continue;
            }

            // showNumber counts listed characters and decides whether the nothing-needed text
            // appears.
            ++showNumber;

            CharacterCellButton cell = scrollRect.content.InstantiateChild<CharacterCellButton>(characterCellButtonPrefab.gameObject);
			characterCellButtons.Add (cell);

            int partyNumber = -1;
            if (allPartyMembers.ContainsKey(data.id))
            {
                partyNumber = allPartyMembers[data.id];
            }

            //選択中の志士がいつの間にかロックされたら選択から外す
            if ((selectCharacters.IndexOf(data.id) >= 0) && (data.IsLock))
            {
                // Keeps a locked character out of the request even if it was selected before it
                // became locked.
                selectCharacters.Remove(data.id);
            }
            cell.SetInformation(data, sortieIds.Contains(data.id), partyNumber, false);
            // Each new cell subscribes to OnClickCharaListCell; RemoveListeners undoes this on the
            // next rebuild or on destroy.
            cell.OnClickCharacterCell += OnClickCharaListCell;
        }

        // Sorts with the saved sort key, which also reorders characterCellButtons.
        ExecSort(PlayerPrefsHelper.SortCharaTreatment);

		notRequiredText.SetActive (showNumber == 0);
    }
        
    /// <summary>
    /// キャラ一覧リストセル押下時の処理
    /// </summary>
    /// <param name="trn_character_stack_id"></param>
    void OnClickCharaListCell(long trn_character_stack_id)
    {
        util.MonoSingleton<AudioManager>.instance.PlayYes();

		int index = selectCharacters.IndexOf (trn_character_stack_id);
        // A click toggles selection: an id not yet selected is appended, and one already selected
        // is removed.
        if (index < 0)
        {
            //選択人数最大オーバーはエラー表示
            if (selectCharacters.Count >= SELECT_MAX)
            {
                // With ten selected, an eleventh click shows this message and leaves the selection
                // as it is.
                util.MonoSingleton<DialogManager>.instance.modalDialog.Message(
                    "一度に" + SELECT_MAX + "人までしか" + System.Environment.NewLine + "選択できません");
                return;
            }
            selectCharacters.Add(trn_character_stack_id);
        }
        else
        {
            selectCharacters.Remove (trn_character_stack_id);
        }
        RefreshSelected();
        RefreshPrice();
    }

    public void OnClick_TreatmentButton()
    {
        // The confirm message lists each selected character and the price from the last
        // RefreshPrice.
        string message = "以下の志士を治療します\n\n<size=26>";

        //志士ごとのメッセージ表示
        for (int i = 0; i < selectCharacters.Count; i++)
        {
            common.Character data = CharacterDatabase.GetCharacterData(selectCharacters[i]);
            message += ((Rarity)data.rare).ToString() + "　　";
            message += "Lv." + data.level + "　　";
            message += data.name + "\n";
        }

        message += "</size>\n";
        message += "<color=" + GameSystem.GetCoinHtmlString(CoinType.game_coin) + ">";
        message += "使用 銭貨 : " + price + " 枚</color>";
        message += "\n\nよろしいですか？";

        util.MonoSingleton<DialogManager>.instance.modalDialog.Question
            (message ,"治療確認", QuestionYesCallback);
    }

    /// <summary>
    /// 治療はい時処理
    /// </summary>
    public void QuestionYesCallback()
    {
        util.MonoSingleton<AudioManager>.instance.PlayYes();

        //所持金がしっかりあるかチェック
        common.Player player = PlayerDatabase.GetPlayerData();
        // Checked against locally stored coins before any request; on a shortage nothing is sent.
        if (player.game_coin < price)
        {
            util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage("銭貨が不足しています");
            return;
        }

        //治療処理開始
        send_Treatment sendData = new send_Treatment(selectCharacters);
        util.MonoSingleton<HttpManager>.instance.Post(
            URL.TEMPLEABNORMAL_TREATMENT, sendData, TreatmentCallback);
    }

    /// <summary>
    /// 治療コールバック
    /// </summary>
    /// <param name="data"></param>
    public void TreatmentCallback(string data)
    {
        // Empty data falls through to the connection error at the end.
        if (string.IsNullOrEmpty(data) == false)
        {
            response_Treatment responseData;
            // The helper is given the modal dialog, and on a failed check this method returns
            // without the fallback error.
            if (!ResponseHelper.CheckResponse<response_Treatment>(data, out responseData, util.MonoSingleton<DialogManager>.instance.modalDialog))
            {
                return;
            }

            // Success is recognized by the abnormal_result key appearing in the raw JSON; without
            // it, the connection error is shown.
            if (data.IndexOf("\"abnormal_result\"") >= 0)
            {
                if (responseData.trn_character_stack.update != null)
                {
                    for (int i = 0; i < responseData.trn_character_stack.update.Length; i++)
                    {
                        // Rows are written one by one. The first failed write shows a write error
                        // and skips the result stage, and rows before it stay written.
                        if (!responseData.trn_character_stack.update[i].UpdateDatabase())
                        {
                            util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
                            return;
                        }
                    }
                }
                //成功時演出へ
                directStage.Open(responseData.abnormal_result);
                return;
            }
        }
        //エラーパネル表示
        util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.ConnectError);
    }
        
    void RemoveListeners()
    {
		foreach (CharacterCellButton cell in characterCellButtons)
        {
			// Entries that compare equal to null, as destroyed Unity objects do, are skipped.
			if (cell == null)
            {
                continue;
            }
			cell.OnClickCharacterCell -= OnClickCharaListCell;
        }
    }

    /// <summary>
    /// サブシーン切替
    /// </summary>
    /// <param name="sceneName"></param>
    public void ChangeSubScene(string sceneName)
    {
        util.MonoSingleton<GameManager>.instance.ChangeSubScene(sceneName);
    }

    void OnCloseSortDialog(string buttonName)
    {
        ExecSort(buttonName);
    }

    /// <summary>
    /// ソートの実行
    /// </summary>
    /// <param name="buttonName"></param>
    void ExecSort(string buttonName)
    {
        // The sort key is saved first, so the next CreateCharaList sorts the same way.
        PlayerPrefsHelper.SortCharaTreatment = buttonName;
        List<CharacterCellButton> tempCellButtons = new List<CharacterCellButton>();
        // CharacterDatabase returns ids in sorted order. Ids without a listed cell are skipped, so
        // the new list holds only the shown cells, in that order.
        foreach (long id in CharacterDatabase.GetCharacters(buttonName))
        {
            CharacterCellButton cellButton = SearchCharacterCellButton(id);
            if (cellButton) {
                tempCellButtons.Add(cellButton);
            }
        };

        characterCellButtons.Clear ();
        characterCellButtons = tempCellButtons;
        for (int i = 0; i < characterCellButtons.Count; i++)
        {
            characterCellButtons[i].SetSort(buttonName);
            // Cells are placed from sibling index 1 onward, so whatever sits at index 0 in the
            // content stays first.
            characterCellButtons[i].transform.SetSiblingIndex(i + 1);
        }
    }

    /// <summary>
    /// CharacterCellButtonを検索する
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>]
    CharacterCellButton SearchCharacterCellButton(long id)
    {
		// Linear search by character id that returns null when no cell matches, which makes
		// ExecSort quadratic in the list size.
		for (int i = 0; i < characterCellButtons.Count; i++) {
			if (characterCellButtons [i].GetCharacter.id == id) {
				return characterCellButtons [i];
			}
		}
		return null;
    }

    #region 汎用処理
    public void OnClick_ReturnButton()
    {
        util.MonoSingleton<AudioManager>.instance.PlayReturn();
        // Leaves for the Temple sub scene.
        ChangeSubScene("Temple");
    }

    #endregion
}
