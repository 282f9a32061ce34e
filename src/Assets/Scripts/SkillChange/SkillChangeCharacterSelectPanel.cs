/*
 * Lists every character so the player can pick one for a skill change, then hands off to the skill
 * selection panel. Each build destroys the scroll content, makes a cell per character with its
 * party number and a disabled flag, hooks the click to this panel, and reorders the cells by the
 * sort key saved in PlayerPrefsHelper. A click passes the id to SkillChangeScene, hides this panel
 * and opens SkillChangeSkillSelectPanel; the return button leaves for the Temple sub-scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using util;

/// <summary>
/// スキルチェンジキャラ選択画面
/// </summary>
namespace SkillChange
{

    public class SkillChangeCharacterSelectPanel : MonoBehaviour
    {
        [SerializeField]
        [Header("Inspector")]
        private string subTitleString;
        [SerializeField]
        private SubTitle subTitle;
        
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private SortOpenButton sortOpenButton;

        [Header("Panel")]
        [SerializeField]
        private SkillChangeScene skillChangeScene;
        [SerializeField]
        private SkillChangeSkillSelectPanel skillSelectPanel;

        [Header("Prefab")]
        [SerializeField]
        private CharacterCellButton characterCellButtonPrefab;

        //セルを格納
        private List<CharacterCellButton> characterCellButtons = new List<CharacterCellButton>();

        private void Start()
        {

            // The heading text is set in the Inspector through subTitleString.
            subTitle.SetInformation(subTitleString);
            sortOpenButton.Init(PlayerPrefsHelper.SortCharaSkillBase, OnCloseSortDialog);
            Refresh();
        }

        public void Refresh()
        {
            // Listeners come off before clearing, since RemoveListeners walks this list.
            RemoveListeners();
            characterCellButtons.Clear();
            CreateCharaList();
        }

        private void OnDestroy()
        {
            RemoveListeners();
        }

        void CreateCharaList()
        {
            scrollRect.content.DestroyChildren();

            //所属している志士のリスト
            Dictionary<long, int> allPartyCharacters = PartyDatabase.GetAllPartyMembers();
            //派遣している志士のリスト
            List<long> sortieIds = CharacterDatabase.GetSortieIDs();

            // 表示する志士が変わるので、すべて取ってくるように
            List<common.Character> characters = CharacterDatabase.GetCharacters();

            // Unlike the revive lists, no character is filtered out; ineligible ones are only
            // flagged.
            for (int i = 0; i < characters.Count; i++)
            {
                CharacterCellButton cell = scrollRect.content.InstantiateChild<CharacterCellButton>(characterCellButtonPrefab.gameObject, string.Empty);
                characterCellButtons.Add(cell);
               
                //キャラクター情報を編集
                common.Character character = characters[i];

                int partyNumber = -1;
                if (allPartyCharacters.ContainsKey(character.id))
                {
                    partyNumber = allPartyCharacters[character.id];
                }

                // The three checks only ever set the flag, so any one of them is enough to mark
                // the cell.
                bool isDisabled = false;
                //異常状態なら強調
                if (character.IsAbnormal)
                {
                    isDisabled = true;
                }

                //生存していない志士は表示だけ
                if (character.dead_flg != 0)
                {
                    isDisabled = true;
                }

                //派遣の志士は表示だけ
                if (sortieIds.Contains(character.id))
                {
                    isDisabled = true;
                }

                // Sortie status is passed both on its own and inside isDisabled, and the party
                // number is -1 for characters in no party.
                cell.SetInformation(character, sortieIds.Contains(character.id), partyNumber, isDisabled);
                

                // Disabled cells get the same handler; whether they raise clicks depends on
                // CharacterCellButton.
                cell.OnClickCharacterCell += OnClick_CharacterSelectButton;
            }

            //SortNumを反映させるためSortの実行
            ExecSort(PlayerPrefsHelper.SortCharaSkillBase);
        }

        /// <summary>
        /// キャラクター選択ボタンクリック
        /// </summary>
        public void OnClick_CharacterSelectButton(long characterId)         
        {
            //クリック音
            MonoSingleton<AudioManager>.instance.PlayYes();

            //選択したID格納
            skillChangeScene.SelectBaseCharacterId(characterId);

            // Closing removes the listeners before the skill panel opens.
            Close();

            skillSelectPanel.Open();
        }

        /// <summary>
        /// 戻るボタンクリック
        /// </summary>
        public void OnClick_ReturnButton()
        {
            MonoSingleton<AudioManager>.instance.PlayReturn();
            MonoSingleton<GameManager>.instance.ChangeSubScene("Temple");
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

                button.OnClickCharacterCell -= OnClick_CharacterSelectButton;
            }
        }


        /// <summary>
        /// 表示処理
        /// </summary>
        public void Open()
        {
            // The list is rebuilt before the panel is shown, so it appears with freshly built
            // cells.
            Refresh();
            gameObject.SetActive(true);
        }

        /// <summary>
        /// 非表示処理
        /// </summary>
        public void Close()
        {
            gameObject.SetActive(false);

            // The cell list is kept; the next Refresh clears it.
            RemoveListeners();
        }


        /// =============================================================================================================
        #region ソート関係

        private void OnCloseSortDialog(string buttonName)
        {
            ExecSort(buttonName);
        }

        private void ExecSort(string buttonName)
        {
            // Saves the chosen key for the next build and the next Start.
            PlayerPrefsHelper.SortCharaSkillBase = buttonName;

            List<CharacterCellButton> sortingList = new List<CharacterCellButton>();

            // Cells follow the id order from CharacterDatabase; ids without a cell are skipped and
            // cells missing from the order leave the list.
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
                // Position i + 1 makes the on-screen order match the sorted list.
                characterCellButtons[i].transform.SetSiblingIndex(i + 1);
            }
        }

        /// <summary>
        /// First cell whose character id matches, or null.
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
