/*
 * Shows the sortie confirmation for one dungeon and decides whether the player may set out. Open
 * is called by the dungeon list with its own GameObject. It fills in the name, description, party
 * number, ten difficulty stars, estimated time, pass cost and kouken gauge. It then links the item
 * buttons to portable master rows and restores their saved counts. Each item button calls
 * updatePriceText when its count changes; that method totals silver and gold and records any
 * shortage in sortieError. The sortie button reads sortieError, and at zero hands over to the
 * scene, which calls SaveLocalPartyItems before posting the start request.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace BattleField
{
    public class BattleFieldMapCheckDungeonPanel : MonoBehaviour
    {
        [SerializeField, Header("Inspector")] SubTitle subTitle;
        [SerializeField] Text dungeonName;
        [SerializeField] Text dungeonDescription;
        [SerializeField] Sprite[] unitNumberSprite;
        [SerializeField] Image unitNumberImage;
        [SerializeField] Transform difficultyTransform;
        [SerializeField] Image starImage;
        [SerializeField] Sprite[] starSprite;
        [SerializeField] Text timeText;
        [SerializeField] Text ticketText;
        [SerializeField] Text silverText;
        [SerializeField] Text goldText;
        [SerializeField] Button sortieButton;
        [SerializeField] Text koukenPoint;
        [SerializeField] Slider koukenGauge;
        [SerializeField] GameObject allow;
        [SerializeField] GameObject backGround;

        [SerializeField, Header("Panel")] BattleFieldMapDungeonSeriesPanel dungeonSeriesPanel;
        [SerializeField] BattleFieldMapItemButton[] itemButtons;
        [SerializeField] BattleFieldMapScene battleFieldMapScene;

        /// <summary>
        /// Panel that opened this one; OnClick_ReturnButton reactivates it, so Open must have run
        /// before the return button is usable.
        /// </summary>
        GameObject lastPanelObject;
        /// <summary>
        /// Saved item counts for the selected party, reloaded on every Open. It is null until that
        /// party has a stored row; SaveLocalPartyItems then inserts one and keeps it here, so later
        /// saves update it instead of inserting again.
        /// </summary>
        local.local_party_items partyItemData;

        //0:なし 1:銀貨不足 2:金貨不足 3:通行手形不足
        int sortieError;

        void OnEnable()
        {
            subTitle.SetInformation("◆出撃確認　<size=24>使用する携行品を選択して出撃してください</size>");

            // The shared background is hidden while this panel is visible and restored in
            // OnDisable.
            backGround.SetActive(false);
        }

        void OnDisable()
        {
            backGround.SetActive(true);
        }

        public void Open(int dungeonId, GameObject go)
        {
            // The series panel is closed so that only the confirmation stays on screen.
            dungeonSeriesPanel.Close();

            lastPanelObject = go;          

            //エラー表示初期化
            sortieError = 0;

            //戦場選択IDセット
            util.MonoSingleton<GameManager>.instance.selectDungeonID = dungeonId;

            //戦場情報を表示
            common.Dungeon dungeon = new common.Dungeon(dungeonId);
            dungeonName.text = dungeon.name;
            dungeonDescription.text = dungeon.description;

            //部隊番号セット
            common.Party party = PartyDatabase.GetPartyData(util.MonoSingleton<GameManager>.instance.selectPartyID);
            // Only a party index inside the sprite array changes the image; otherwise the image
            // keeps whatever state it already had.
            if (unitNumberSprite.Length > party.party_index)
            {
                unitNumberImage.enabled = true;
                unitNumberImage.sprite = unitNumberSprite[party.party_index];
            }

            //難易度表示
            difficultyTransform.DestroyChildren();
            // Always builds ten stars. For level 3, i = 0 to 2 get starSprite[1] and i = 3 to 9
            // get starSprite[0], because 3 - 1 < i holds only from i = 3.
            for (int i = 0; i < 10; i++)
            {
                Image image = Instantiate<Image>(starImage);
                image.transform.SetParent(difficultyTransform, false);

                if (dungeon.level - 1 < i)
                {
                    image.sprite = starSprite[0];
                }
                else
                {
                    image.sprite = starSprite[1];
                }
            }

            //総時間を計算して表示
            int time = dungeon.log_seconds * dungeon.floor_num * dungeon.log_num;

            //60秒以上なら分単位で表示
            if (time >= 60)
            {
                // Minutes are rounded up: 5 s × 4 floors × 3 logs = 60 s shows 1 minute, while 61
                // s shows ceil(61 / 60) = 2 minutes.
                timeText.text = "約" + Mathf.CeilToInt(time / 60f) + "分";
            }

            //60秒未満なら秒単位で表示
            else
            {
                // Below 60 seconds, including zero, the raw second count is shown.
                timeText.text = "約" + time + "秒";
            }

            //通行手形を計算して表示
            if (dungeon.sp_ticket_num > 0)
            {
                ticketText.text = dungeon.sp_ticket_num + "枚";

                //手形所持がクエスト必要枚数に満たない場合
                Ticket ticket = SupplyDatabase.GetTicketStack(1);
                // Compares the required pass count with the stack returned for id 1. A shortage
                // sets error 3, which updatePriceText leaves in place until the next Open resets
                // it.
                if (dungeon.sp_ticket_num > ticket.Count)
                {
                    sortieError = 3;
                    ticketText.text += "<color=#C32583>(不足)</color>";
                }
            }
            else
            {
                ticketText.text = "なし";
            }

            //携行品を初期化
            //一度選択したクエストの場合は初期化しない
            List<mst.mst_Portable> mstPortables = DungeonDatabase.GetPortableItems();
            // Buttons that already hold portable rows from an earlier Open are skipped, so rows
            // are appended only once per button and keep the order GetPortableItems returned.
            for (int i = 0; i < itemButtons.Length; i++)
            {
                //更新しない場合
                if (itemButtons[i].isPortableSet())
                {
                    continue;
                }

                // シーンファイルがグループを入れていないボタンは並び順 (local_party_items.item_n のグループ n)
                if (itemButtons[i].groupId == 0)
                {
                    // A groupId of 0 falls back to position, so button 0 takes group 1 and button
                    // 2 takes group 3.
                    itemButtons[i].groupId = i + 1;
                }

                //使用可能携行品を設定
                foreach (mst.mst_Portable row in mstPortables)
                {
                    //Groupが一致すれば
                    if (itemButtons[i].groupId == row.group_id)
                    {
                        // Every master row with the button's group is added; the number of rows
                        // sets how far the button's click cycle runs.
                        itemButtons[i].setPortables(row);
                    }
                }
            }

            //以前選択した携行品の個数を読みこんで画面に適応する
            partyItemData = local.local_party_items.GetDatabase(util.MonoSingleton<GameManager>.instance.selectPartyID);
            for (int i = 0; i < itemButtons.Length; i++)
            {
                if (partyItemData != null)
                {
                    // Saved counts are read by button index, so the order of itemButtons must
                    // match the order used when saving. Each SetSelectCount on a button with
                    // portables calls updatePriceText, so the totals are recomputed here as well.
                    itemButtons[i].SetSelectCount(partyItemData.getItemCount(i));
                }
                else
                {
                    // Without a saved row, every button that has portables is reset to 0, which
                    // clears counts left over from a previously opened dungeon.
                    itemButtons[i].SetSelectCount(0);
                }
            }

            //交戦意欲
            koukenPoint.text = ExtensionNumber.ToCommaFormat(util.MonoSingleton<GameManager>.instance.koukenPointBase.GetDungeonKoukenPoint(dungeon.id)) + " ポイント";
            koukenGauge.value = util.MonoSingleton<GameManager>.instance.koukenPointBase.GetDungeonPercent(dungeon.id);

            //価格を表示する
            updatePriceText();

            //表示する
            gameObject.SetActive(true);

            //はじめてのヒントチェック
            if (PlayerPrefsHelper.BeginnerHintProgress == 2 &&
                BeginnerHint.subProgress == 5 && dungeonId == 1001)
            {
                // The arrow appears only at beginner hint progress 2, sub-step 5, and only for
                // dungeon 1001; Close hides it again.
                allow.SetActive(true);
            }
        }

        /// <summary>
        /// Sums the current prices of all buttons and compares them with the player's coins. A pass
        /// shortage (3) is kept as is and skips the coin checks. Otherwise the value starts from 0,
        /// a silver shortage sets 1 and a gold shortage sets 2, so with both short it ends at 2
        /// while both labels get the shortage mark.
        /// </summary>
        public void updatePriceText()
        {
            //携行品を編集した時に呼ばれる
            int selectSilver = 0;
            int selectGold = 0;
            for (int i = 0; i < itemButtons.Length; i++)
            {
                selectSilver += itemButtons[i].price_silver;
                selectGold += itemButtons[i].price_gold;
            }

            //合計して表示
            silverText.text = ExtensionNumber.ToCommaFormat(selectSilver);
            goldText.text = ExtensionNumber.ToCommaFormat(selectGold);

            //コインの所持確認
            common.Player player = PlayerDatabase.GetPlayerData();

            //すでに通行手形のエラーが出ている
            if (sortieError != 3)
            {
                sortieError = 0;

                //銀貨だけのエラー
                if (player.adventure_point < selectSilver)
                {
                    sortieError = 1;
                    silverText.text += "<color=#C32583>(不足)</color>";
                }

                //金貨だけのエラー
                if (player.charge_rg + player.free_rg < selectGold)
                {
                    // Gold is compared against paid and free currency combined: 30 + 50 = 80
                    // covers a total of 80 but not 81.
                    sortieError = 2;
                    goldText.text += "<color=#C32583>(不足)</color>";
                }
            }

        }

        /// <summary>
        /// Writes each button's count into the slot with the same index. With no stored row it
        /// builds one keyed by the selected party ID, fills it and inserts it. Keeping that row in
        /// partyItemData means a second save during the same Open updates the row instead of
        /// inserting again.
        /// </summary>
        public void SaveLocalPartyItems()
        {
            //携行品の価格を更新する
            if (partyItemData == null)
            {
                //新規Insert
                DataRow row = new DataRow();
                row["local_party_id"] = util.MonoSingleton<GameManager>.instance.selectPartyID.ToString();
                partyItemData = new local.local_party_items(row);
                for (int i = 0; i < itemButtons.Length; i++)
                {
                    int count = itemButtons[i].GetSelectCount();
                    partyItemData.setItemCount(i, count);
                }

                //DBにInsert
                partyItemData.InsertDatabase();
            }
            else
            {
                //編集したものを入れるだけ
                for (int i = 0; i < itemButtons.Length; i++)
                {
                    partyItemData.setItemCount(i, itemButtons[i].GetSelectCount());
                }

                //Updateする
                partyItemData.UpdateDatabase();
            }
        }

        public void Close()
        {
            // Hides the beginner arrow so it does not reappear the next time the panel is enabled.
            allow.SetActive(false);
            gameObject.SetActive(false);
        }

        public void OnClick_SortieButton()
        {
            util.MonoSingleton<AudioManager>.instance.PlayYes();

            string message = string.Empty;
            // Only error 0 starts the sortie through the scene, which saves the selected items
            // first; errors 1 to 3 show the matching shortage message instead.
            switch (sortieError)
            {
                //エラーなしなら出撃
                case 0:

                    //OnClick_Start
                    battleFieldMapScene.OnClick_DungeonStart(false);
                    return;
                case 1:
                    message = "銀貨が不足しています";
                    break;
                case 2:
                    message = "金貨が不足しています";
                    break;
                case 3:
                    message = "通行手形が不足しています";
                    break;
            }

            //エラーメッセージ
            util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(message, string.Empty);            
        }

        public void OnClick_ReturnButton()
        {
            util.MonoSingleton<AudioManager>.instance.PlayReturn();

            // Reactivates the panel recorded in Open before closing this one.
            lastPanelObject.SetActive(true);

            Close();
        }
    }
}
