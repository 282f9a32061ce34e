/*
 * Lists the characters that can be revive targets, lets the player pick one and hands off to the
 * donor panel. Each build destroys the scroll content, makes one cell per character whose dead_flg
 * is 3, hooks each cell's click to this panel, then reorders the cells by the sort key saved in
 * PlayerPrefsHelper. A click writes the character id to GameManager.selectBaseCharacter, hides
 * this panel and opens ReviveDonorPanel, which reads that id. Resuming from the Status scene
 * rebuilds the list the same way.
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
    public class ReviveBasePanel : MonoBehaviour
    {
        [SerializeField]
        [Header("Inspector")]
        private SubTitle subTitle;

        [SerializeField]
        private ScrollRect scrollRect;

        [SerializeField]
        private SortOpenButton sortOpenButton;

        [SerializeField]
        private GameObject notRequiredText;           //必要志士なし

        [Header("Panel")]
        [SerializeField]
        private ReviveDonorPanel donorPanel;

        [SerializeField]
        [Header("Prefab")]
        private CharacterCellButton characterCellButtonPrefab;

        //セルを格納
        private List<CharacterCellButton> characterCellButtons = new List<CharacterCellButton>();

        private void Start()
        {
            subTitle.SetInformation("◆施術　<size=24>施術する志士を選択してください</size>");
            // Init receives the saved sort key and OnCloseSortDialog, which re-sorts with the key
            // the player picks.
            sortOpenButton.Init(PlayerPrefsHelper.SortCharaReviveBase, OnCloseSortDialog);
            Open();
        }

        public void Open()
        {
            gameObject.SetActive(true);
            Refresh();
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 蘇生バーにロックされた志士を表示するために蘇生バーを抜け出るときにRefresh
        /// </summary>
        public void Refresh()
        {
            // Listeners come off before the list is cleared, because RemoveListeners walks that
            // list; clearing first would leave the handlers attached to the old cells.
            RemoveListeners();
            characterCellButtons.Clear();
            MakeReviveCharacterList();
            MonoSingleton<MenuManager>.instance.UpdateTempleCount();
        }


        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable means resume events reach this panel
            // only while it is active.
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

        /// <summary>
        /// 施術時にロックする為、ロック専用で項目が減らせるRefresh
        /// </summary>
        private void RefreshLock()
        {
            RemoveListeners();
            characterCellButtons.Clear();
            MakeReviveCharacterList();
            MonoSingleton<MenuManager>.instance.UpdateTempleCount();
        }

        public void MakeReviveCharacterList()
        {
            RemoveListeners();
            characterCellButtons.Clear();
            scrollRect.content.DestroyChildren();

            //所属している志士のリスト
            Dictionary<long, int> allPartyCharacters = PartyDatabase.GetAllPartyMembers();
            //派遣している志士のリスト
            List<long> sortieIds = CharacterDatabase.GetSortieIDs();

            List<common.Character> characters = CharacterDatabase.GetCharacters();

            int reviveCount = 0;
            for (int i = 0; i < characters.Count; i++)
            {
                common.Character character = characters[i];

                // Only characters whose dead_flg equals 3 are listed; any other value skips the
                // character without making a cell.
                if (character.dead_flg != 3)
                {
                    continue;
                }

                reviveCount++;

                CharacterCellButton cell = scrollRect.content.InstantiateChild<CharacterCellButton>(characterCellButtonPrefab.gameObject, string.Empty);
                characterCellButtons.Add(cell);

                // -1 means the character is in no party; otherwise the number stored for its id in
                // the party map is shown on the cell.
                int partyNumber = -1;
                if(allPartyCharacters.ContainsKey(character.id))
                {
                    partyNumber = allPartyCharacters[character.id];
                }

                //施術志士には何も表示させない
                cell.SetInformation(character, sortieIds.Contains(character.id), partyNumber, false);

                cell.OnClickCharacterCell += OnClick_ReviveCellButton;
            }

            //SortNumを反映させるためSortの実行
            ExecSort(PlayerPrefsHelper.SortCharaReviveBase);

            // The empty-list text shows exactly when no character had dead_flg 3.
            notRequiredText.SetActive(reviveCount == 0);
        }

        /// <summary>
        /// キャラクターセルを押した時の処理
        /// </summary>
        public void OnClick_ReviveCellButton(long characterId)
        {
            //クリック音
            MonoSingleton<AudioManager>.instance.PlayYes();

            // ReviveDonorPanel reads this id to leave the target out of the donor list and to load
            // the target in its confirmation.
            MonoSingleton<GameManager>.instance.selectBaseCharacter = characterId;

            Close();
            donorPanel.Open();
        }

        /// <summary>
        /// Rebuilds this list before hiding the donor panel; it does not reactivate this panel
        /// itself.
        /// </summary>
        public void closeDonorPanel()
        {
            MakeReviveCharacterList();
            donorPanel.Close();
        }

        private void RemoveListeners()
        {
            for (int i = 0; i < characterCellButtons.Count; i++)
            {
                CharacterCellButton button = characterCellButtons[i];
                // A destroyed Unity object tests false here, so cells already removed by
                // DestroyChildren are skipped.
                if (!button)
                {
                    continue;
                }

                button.OnClickCharacterCell -= OnClick_ReviveCellButton;
            }
        }

        /// =============================================================================================================
        #region ソート関係

        private void OnCloseSortDialog(string buttonName)
        {
            ExecSort(buttonName);
        }

        private void ExecSort(string buttonName)
        {
            // The chosen key is saved first, so the next build and the next Start sort the same
            // way.
            PlayerPrefsHelper.SortCharaReviveBase = buttonName;

            List<CharacterCellButton> sortingList = new List<CharacterCellButton>();

            // The order comes from CharacterDatabase as a list of ids; each id is matched to a
            // cell, and ids with no cell here are skipped.
            List<long> sorting = CharacterDatabase.GetCharacters(buttonName);
            for (int i = 0; i < sorting.Count; i++)
            {
                CharacterCellButton searched = SearchCharacterCellButton(sorting[i]);
                if (searched)
                {
                    sortingList.Add(searched);
                }
            }

            // The list is replaced by the sorted one, so a cell whose id was missing from the
            // sorted ids is no longer tracked here.
            characterCellButtons.Clear();
            characterCellButtons = sortingList;

            for (int i = 0; i < characterCellButtons.Count; i++)
            {
                characterCellButtons[i].SetSort(buttonName);
                // Sibling index i + 1 puts the first sorted cell at position 1 under the content,
                // and so on, so the on-screen order follows the list.
                characterCellButtons[i].transform.SetSiblingIndex(i + 1);
            }
        }

        /// <summary>
        /// Linear search returning the first cell whose character id matches, or null when none
        /// does; ExecSort calls it once per sorted id.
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
