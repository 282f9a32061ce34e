/*
 * Lists the characters that may be donors for the chosen revive target, lets the player pick up to
 * five, shows the cost and success rate, and sends the revive request. The target id comes from
 * GameManager.selectBaseCharacter, set by ReviveBasePanel. Selected ids are kept in click order in
 * selectCharacters, and each cell shows its position there. Confirming leads to
 * QuestionYesCallback, which checks coins and posts the request; ReviveCallback writes the
 * returned records to the local databases and starts ReviveDirectStage with the returned dead_flg.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using util;

/// <summary>
/// 蘇生バーテンプレ
/// </summary>
namespace Revive
{
    public class ReviveDonorPanel : MonoBehaviour
    {
        /// <summary>
        /// Adding a sixth donor is refused with a message; removing a selected one is always
        /// allowed.
        /// </summary>
        private const int SELECT_MAX = 5;              //ドナーで選択できるキャラクターの数

        [SerializeField]
        [Header("Inspector")]
        private SubTitle subTitle;
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private GameObject nameText;
        [SerializeField]
        private Button reviveButton;
        [SerializeField]
        private SortOpenButton sortOpenButton;
            [SerializeField]
            private GameObject notRequiredText;           //必要志士なし

        [Header("Panel")]
        [SerializeField]
        private ReviveBasePanel reviveBasePanel;
        [SerializeField]
        private ReviveDirectStage directStage;
        [SerializeField]
        private Image directStageFaceIcon;

        [Header("Prefab")]
        [SerializeField]
        private CharacterCellButton characterCellButtonPrefab;

        //セルを格納
        private List<CharacterCellButton> characterCellButtons = new List<CharacterCellButton>();
        //選択キャラの保存
        private List<long> selectCharacters = new List<long>();

        //施術志士
        public common.Character selectCharacter;


        private void Start()
        {           
            subTitle.SetInformation("◆施術　<size=24>ドナーとなる志士を選択してください</size>");
            sortOpenButton.Init(PlayerPrefsHelper.SortCharaReviveDonor, OnCloseSortDialog);
            Refresh();
        }

        public void Open()
        {   
            gameObject.SetActive(true);
            Refresh();
        }

        public void Close()
        {
            gameObject.SetActive(false);

            // Listeners are removed before the list is cleared, since RemoveListeners walks that
            // list; the selection is dropped too, so the next opening starts with nothing chosen.
            RemoveListeners();
            selectCharacters.Clear();
            characterCellButtons.Clear();
        }

        private void OnEnable()
        {
            // Subscribed only while active, so a resume from Status reaches this panel only when
            // it is showing.
            MonoSingleton<GameManager>.instance.OnSceneResume += OnSceneResume;
        }

        private void OnDisable()
        {
            MonoSingleton<GameManager>.instance.OnSceneResume -= OnSceneResume;
        }

        private void OnDestroy()
        {
            RemoveListeners();
        }

        private void OnSceneResume(string prevScene)
        {
            //施術実行画面から戻ってきた時のみ
            if (prevScene == "Status")
            {
                RefreshLock();
            }
        }

        public void Refresh()
        {
            // The enter button stays disabled until RefreshSelected sees at least one selected
            // donor.
            reviveButton.interactable = false;
            selectCharacters.Clear();
            characterCellButtons.Clear();
            CreateDonorList();
        }

        /// <summary>
        /// ドナーとなる志士一覧で入れたロックを反映させるためのリフレッシュ
        /// </summary>
        private void RefreshLock()
        {
            // Unlike Refresh, the selection is kept: CreateDonorList drops locked characters from
            // it and RefreshSelected redraws the numbers and the button state.
            characterCellButtons.Clear();
            CreateDonorList();
            RefreshSelected();
        }

        /// <summary>
        /// ドナー志士を選んだときの反映
        /// </summary>
        private void RefreshSelected()
        {
            // SetSelectNum gets the cell's position in the selection, or -1 when it is not
            // selected; e.g. with selection [12, 7], the cell for 7 gets 1 and the cell for 5 gets
            // -1.
            reviveButton.interactable = selectCharacters.Count > 0;
            for (int i = 0; i < characterCellButtons.Count; i++)
            {
                CharacterCellButton cell = characterCellButtons[i];
                cell.SetSelectNum(selectCharacters.IndexOf(cell.GetID));
            }
        }

        private void CreateDonorList()
        {
            scrollRect.content.DestroyChildren();

            //所属している志士のリスト
            Dictionary<long, int> allPartyCharacters = PartyDatabase.GetAllPartyMembers();
            //派遣している志士のリスト
            List<long> sortieIds = CharacterDatabase.GetSortieIDs();

            List<common.Character> characters = CharacterDatabase.GetCharacters();

            int donorCount = 0;
            for (int i = 0; i < characters.Count; i++)
            {
                common.Character character = characters[i];

                #region 表示されない条件

                //施術対象
                if (MonoSingleton<GameManager>.instance.selectBaseCharacter == character.id)
                {
                    continue;
                }

                //ドナーとなる志士は生存していなければならない
                if (character.dead_flg != 0)
                {
                    continue;
                }

                //異常状態ならスキップ
                if (character.IsAbnormal)
                {
                    continue;
                }

                //派遣の志士は選考対象外
                if (sortieIds.Contains(character.id))
                {
                    continue;
                }

                //パーティ編成の志士は選考対象外
                if (allPartyCharacters.ContainsKey(character.id))
                {
                    continue;
                }

                #endregion

                donorCount++;

                CharacterCellButton cell = scrollRect.content.InstantiateChild<CharacterCellButton>(characterCellButtonPrefab.gameObject, string.Empty);
                characterCellButtons.Add(cell);
                
                //選択していた場合はウィンドウを閉じても解除したままにする
                if (selectCharacters.IndexOf(character.id) >= 0 && character.IsLock)
                {
                    // A selected character that is now locked leaves the selection, so locking it
                    // in the Status scene clears the pick when the list is rebuilt on resume.
                    selectCharacters.Remove(character.id);
                }

                //パーティ番号には反映させない
                cell.SetInformation(character, sortieIds.Contains(character.id), -1, character.IsLock);
                // Locked characters are still listed and hooked; their lock state reaches the cell
                // through the last SetInformation argument.
                cell.OnClickCharacterCell += OnClickCharaListCell;
            }

            //SortNumを反映させるためSortの実行
            ExecSort(PlayerPrefsHelper.SortCharaReviveDonor);

            // The empty-list text shows only when every character was filtered out.
            notRequiredText.SetActive(donorCount == 0);
        }

        private void OnClickCharaListCell(long trn_character_stack_id)
        {
            //クリック音
            MonoSingleton<AudioManager>.instance.PlayYes();

            // The id toggles: an absent id is added at the end, a present one removed, and later
            // picks shift up one place.
            int index = selectCharacters.IndexOf(trn_character_stack_id);

            //選択配列になければ追加する
            if (index < 0)
            {
                // With five already chosen the click only shows the limit message, leaving the
                // selection and cells unchanged.
                if (selectCharacters.Count >= SELECT_MAX)
                {
                    MonoSingleton<DialogManager>.instance.modalDialog.Message("一度に" + SELECT_MAX + "人までしか" + System.Environment.NewLine + "選択できません");
                    return;
                }
                selectCharacters.Add(trn_character_stack_id);
            }
            //選択配列にあれば削除する
            else
            {
                selectCharacters.Remove(trn_character_stack_id);
            }

            RefreshSelected();
        }

        /// <summary>
        /// 戻るをクリック
        /// </summary>
        public void OnClick_ReturnButton()
        {
            MonoSingleton<AudioManager>.instance.PlayReturn();
            Close();
            reviveBasePanel.Open();
        }

        /// <summary>
        /// 決定ボタンをクリック
        /// </summary>
        public void OnClick_EnterButton()
        {
            // Resolves the target from the id ReviveBasePanel stored; QuestionYesCallback and
            // ReviveCallback read this field, so this method must run before them.
            selectCharacter = CharacterDatabase.GetCharacterData(MonoSingleton<GameManager>.instance.selectBaseCharacter);

            string message = "施術を実行します\n\n";
            message += "施術志士 :\n<color=#F50000FF>" + selectCharacter.name + "</color>" + "\n\n";

            message += "ドナー志士 :\n<size=26>";

            List<common.Character> donors = new List<common.Character>();

            // Donors are listed in selection order with rarity and name and level; the same
            // objects feed the success-rate calculation.
            for (int i = 0; i < selectCharacters.Count; i++)
            {
                common.Character character = CharacterDatabase.GetCharacterData(selectCharacters[i]);
                message += ((def.Rarity)character.rare).ToString() + "　　";
                message += character.NameAndLevel + "\n";

                donors.Add(character);
            }

            message += "</size>" + "<color=yellow>※ドナー志士はいなくなります</color>" + "\n\n";


            // The sum can exceed 100 when table rows add past it, so the displayed value is
            // capped; e.g. 70 + 45 shows 100.
            int per = getPerRevive(donors);
            if (per > 100)
            {
                per = 100;
            }

            message += "<color=" + def.GameSystem.GetCoinHtmlString(def.CoinType.game_coin) + ">";
            // The cost comes from the target, not the donors, and the same getReviveCost value is
            // checked again before sending.
            message += "使用 銭貨 : " + selectCharacter.getReviveCost() + " 枚" + "</color>" + "\n";
            message += "成功確率 : " + per + " ％";

            message += "\n\nよろしいですか？";

            MonoSingleton<DialogManager>.instance.modalDialog.Question(message, "施術確認", QuestionYesCallback);
        }

        /// <summary>
        /// 確認ダイアローグの決定ボタンをクリック
        /// </summary>
        private void QuestionYesCallback()
        {
            //銭貨足りてないよ
            common.Player player = PlayerDatabase.GetPlayerData();
            // Coins are checked on this side before posting; with too few the request is never
            // sent and an error message is shown.
            if (player.game_coin < selectCharacter.getReviveCost())
            {
                MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage("銭貨が不足しています", string.Empty);
                return;
            }

            // The request carries the target's id and the selected donor ids in their selection
            // order.
            send.send_Revive param = new send.send_Revive(selectCharacter.id, selectCharacters);
            MonoSingleton<HttpManager>.instance.Post(URL.TEMPLEABNORMAL_REVIVE, param, ReviveCallback);
        }

        public void ReviveCallback(string data)
        {
            response.response_Revive result;
            // When CheckResponse rejects the data, nothing is written and no effect starts.
            if (!util.ResponseHelper.CheckResponse(data, out result, MonoSingleton<DialogManager>.instance.modalDialog, false, true, null))
            {
                return;
            }

            // The raw response text must contain the character_revive_result key; otherwise no
            // record is written and a connection error is shown.
            if (data.IndexOf("\"character_revive_result\"") >= 0)
            {
                //志士
                if (result.trn_character_stack.update != null)
                {
                    for (int i = 0; i < result.trn_character_stack.update.Length; i++)
                    {
                        // Each record writes itself; the first failing write shows a write error
                        // and returns, leaving earlier writes applied and skipping the rest and
                        // the effect.
                        if (!result.trn_character_stack.update[i].UpdateDatabase())
                        {
                            MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError, true);
                            return;
                        }
                    }
                }

                if (result.trn_character_stack.delete != null)
                {
                    // Deleted character records follow, stopping the same way on the first
                    // failure.
                    for (int i = 0; i < result.trn_character_stack.delete.Length; i++)
                    {
                        if (!result.trn_character_stack.delete[i].DeleteDatabase())
                        {
                            MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError, true);
                            return;
                        }
                    }
                }

                //武器
                if (result.trn_weapon_stack.update != null)
                {
                    // Weapon, guard and accessory records use the same write-or-stop pattern, each
                    // only when its update array is present.
                    for (int i = 0; i < result.trn_weapon_stack.update.Length; i++)
                    {
                        if (!result.trn_weapon_stack.update[i].UpdateDatabase())
                        {
                            MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError, true);
                            return;
                        }
                    }
                }

                //守神
                if (result.trn_guard_stack.update != null)
                {
                    for (int i = 0; i < result.trn_guard_stack.update.Length; i++)
                    {
                        if (!result.trn_guard_stack.update[i].UpdateDatabase())
                        {
                            MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError, true);
                            return;
                        }
                    }
                }

                //決戦で使用する装飾品周りの書き込み
                if (result.trn_accessory_stack.update != null)
                {
                    for (int i = 0; i < result.trn_accessory_stack.update.Length; i++)
                    {
                        if (!result.trn_accessory_stack.update[i].UpdateDatabase())
                        {
                            MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError, true);
                            return;
                        }
                    }
                }

                
                // int.Parse throws on a value that is not an integer, so the server string must
                // hold a plain number.
                int deadFlag = int.Parse(result.character_revive_result.dead_flg); //施術成功なら0⇒生存志士に、それ以外は失敗

                // 演出を開始するように、
                directStageFaceIcon.sprite = AssetBundleKeeper.GetCharaIcon(selectCharacter);
                // The icon is set before the effect opens; ReviveDirectStage shows the success
                // message only for 0.
                directStage.Open(deadFlag);
            }
            else
            {
                MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.ConnectError, true);
            }
        }

        private void RemoveListeners()
        {
            for (int i = 0; i < characterCellButtons.Count; i++)
            {
                CharacterCellButton button = characterCellButtons[i];
                // Destroyed cells test false in Unity and are skipped.
                if (!button)
                {
                    continue;
                }
                button.OnClickCharacterCell -= OnClickCharaListCell;
            }
        }

        /// <summary>
        /// 確率補正データ
        /// </summary>
        public class revivalPerData
        {
            /// <summary>
            /// One table row: a value in [min, max], both ends inclusive, earns per percentage
            /// points.
            /// </summary>
            public int min;
            public int max;
            public int per;
        }

        /// <summary>
        /// 確率を算出する処理
        /// ドナー志士のレベル、レアリティ、人数 から
        /// 成功確率を求める
        /// </summary>
        public int getPerRevive(List<common.Character> chrList)
        {
            // Sums percentage points from three row kinds in the revival table: one level row and
            // one rarity row per donor, plus one row for the donor count. The total is not capped
            // here.
            int per = 0;
            List<mst.mst_Revival> rev_datalist = TempleDatabase.GetMstRevivalDataList();

            List<revivalPerData> lvPerlist = new List<revivalPerData>();
            List<revivalPerData> donorPerList = new List<revivalPerData>();
            List<revivalPerData> rarePerList = new List<revivalPerData>();
            for (int i = 0; i < rev_datalist.Count; i++)
            {
                revivalPerData rec = new revivalPerData();
                rec.min = rev_datalist[i].min;
                rec.max = rev_datalist[i].max;
                rec.per = rev_datalist[i].value;

                // Rows of any other type are ignored.
                switch (rev_datalist[i].type)
                {
                    case 1: //レベル値による補正スペック
                        lvPerlist.Add(rec);
                        break;
                    case 2: //人数による補正スペック
                        donorPerList.Add(rec);
                        break;
                    case 3: //レアリティによる補正スペック
                        rarePerList.Add(rec);
                        break;
                }
            }

            for (int i = 0; i < chrList.Count; i++)
            {
                common.Character c = chrList[i];

                // Only the first row whose range holds the donor's level counts, so with
                // overlapping rows list order decides; a level no row covers adds nothing.
                for (int j = 0; j < lvPerlist.Count; j++)
                {
                    if (c.level >= lvPerlist[j].min
                        && c.level <= lvPerlist[j].max)
                    {
                        per += lvPerlist[j].per;
                        break;
                    }
                }

                for (int j = 0; j < rarePerList.Count; j++)
                {
                    if (c.rare >= rarePerList[j].min
                        && c.rare <= rarePerList[j].max)
                    {
                        per += rarePerList[j].per;
                        break;
                    }
                }
            }

            // Example: two donors matching level rows worth 10 and 15 and rarity rows worth 5
            // each, with a count row 2 to 3 worth 20, give 10 + 5 + 15 + 5 + 20 = 55.
            for (int i = 0; i < donorPerList.Count; i++)
            {
                if (chrList.Count >= donorPerList[i].min
                    && chrList.Count <= donorPerList[i].max)
                {
                    //人数による加算
                    per += donorPerList[i].per;
                    break;
                }
            }

            return per;           
        }

        /// =============================================================================================================
        #region ソート関係

        private void OnCloseSortDialog(string buttonName)
        {
            ExecSort(buttonName);
        }

        private void ExecSort(string buttonName)
        {
            // Saves the chosen donor sort key so the next build uses it.
            PlayerPrefsHelper.SortCharaReviveDonor = buttonName;

            List<CharacterCellButton> sortingList = new List<CharacterCellButton>();

            // Cells are reordered to follow the ids from CharacterDatabase; a cell whose id is not
            // in that list drops out of characterCellButtons, and so out of RefreshSelected and
            // RemoveListeners.
            List<long> sorting = CharacterDatabase.GetCharacters(buttonName);
            for (int i = 0; i < sorting.Count; i++)
            {
                CharacterCellButton searched = SearchCharacterCellButton(sorting[i]);
                if (searched)
                {
                    sortingList.Add(searched);
                }
            }

            characterCellButtons.Clear();
            characterCellButtons = sortingList;

            for (int i = 0; i < characterCellButtons.Count; i++)
            {
                characterCellButtons[i].SetSort(buttonName);
                // Position i + 1 under the content makes the on-screen order match the sorted
                // list.
                characterCellButtons[i].transform.SetSiblingIndex(i + 1);
            }
        }

        /// <summary>
        /// Returns the first cell for the id or null; it searches the list as it was before
        /// ExecSort replaces it.
        /// </summary>
        private CharacterCellButton SearchCharacterCellButton(long id)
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

        #endregion
        /// =============================================================================================================
    }
}
