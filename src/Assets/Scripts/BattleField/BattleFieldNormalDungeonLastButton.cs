/*
 * A button that sends the selected party back to its last dungeon. Start asks DungeonDatabase for
 * the last dungeon of selectPartyID. If there is none, the button is left as the scene set it;
 * otherwise the button is enabled and shows the name and a rank sprite. A click asks for
 * confirmation. On yes, GetError checks the dungeon in order and either sets selectDungeonID and
 * starts through the map scene or shows an error message.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using common;
using util;

namespace BattleField
{
public class BattleFieldNormalDungeonLastButton : MonoBehaviour, IPointerClickHandler
    {

        [Header("Inspectors")]
		[SerializeField] private Button button;
        [SerializeField] private Text dungeonName;
        [SerializeField]	private Image rank;

        [SerializeField] private BattleFieldMapScene battleFieldMapScene;

        [Header("Sources")]
        [SerializeField] private Sprite[] rankSprites;


        private string last_dungeon_name = string.Empty;
        private int last_dungeon_id;
        private string result_rank = string.Empty;

        // Use this for initialization
        void Start()
        {

            if (!DungeonDatabase.GetLastDungeonInfo(GameManager.instance.selectPartyID, out last_dungeon_id, out last_dungeon_name, out result_rank))
            {
                return;
            }
			button.interactable = true;
			dungeonName.text = last_dungeon_name;
			int rankNum = 0;
			// Maps the rank to a sprite index: SSS 5, SS 4, S 3, A 2, B 1, and any other string,
			// empty included, stays 0, so rankSprites needs at least six entries.
			switch (result_rank) {
			case "SSS":
				rankNum = 5;
				break;
			case "SS":
				rankNum = 4;
				break;
			case "S":
				rankNum = 3;
				break;
			case "A":
				rankNum = 2;
				break;
			case "B":
				rankNum = 1;
				break;
			}
			rank.sprite = rankSprites [rankNum];
			rank.enabled = true;
        }
			
		public void OnPointerClick(PointerEventData eventData)
		{
			// The click reaches this component directly rather than through the Button, so its
			// interactable state is checked here.
			if (!button.interactable) {
				return;
			}

            AudioManager.instance.PlayYes();
            string message = "<size=36>" + last_dungeon_name + "</size>" + "\nに出撃します" + "\n\n";
			message += "<color=yellow>※携行品も前と同じ状態で使用します</color>" + "\n\n";
			message +="よろしいですか？";
            DialogManager.instance.modalDialog.Question(message, "出撃確認", SortieYesCallback);
        }

		private void SortieYesCallback()
		{
            // Codes returned by GetError: 0 starts the sortie, and 1 to 4 each select an error
            // text.
            int error = GetError();
            string output = string.Empty;
            switch (error)
            {
                case 0:
                    //正常
                    GameManager.instance.selectDungeonID = last_dungeon_id;
                    battleFieldMapScene.OnClick_DungeonStart(true);
                    return;
                case 1:
                    output = "銀貨が不足しています";
                    break;
                case 2:
                    output = "金貨が不足しています";
                    break;
                case 3:
                    output = "通行手形が不足しています";
                    break;
				case 4:
				output = "戦場に出撃できませんでした";
				break;
			}

			DialogManager.instance.modalDialog.ErrorMessage(output);
        }
		private int GetError()
            {
			// The first failing check wins, so a closed dungeon reports 4 even if tickets are
			// short too.
			if (!DungeonDatabase.IsDungeonOpen (last_dungeon_id)) {
				return 4;
			}
            //券数消費量を超えている場合。
            common.Dungeon dungeon = new Dungeon(last_dungeon_id);
            // Tickets are checked only when the dungeon needs them. For example, needing 3 while
            // holding 2 returns 3.
            if (dungeon.sp_ticket_num > 0) {
                Ticket ticket = SupplyDatabase.GetTicketStack (1);
                if ( dungeon.sp_ticket_num > ticket.Count)
                {
                    return 3;
                }
            }

            //金貨、銀貨を超えている場合
            int rgPrice = 0;
            int apPrice = 0;
			// If the party's item prices can't be read, the coin checks are skipped and the sortie
			// goes ahead.
			if (!PartyDatabase.GetPartyItemPrice(GameManager.instance.selectPartyID, out rgPrice, out apPrice))
			{
				return 0;
			}

            //所持金
            common.Player player = PlayerDatabase.GetPlayerData ();
            // RG is compared with rgPrice (code 2) before adventure_point with apPrice (code 1).
            if(player.RG < rgPrice)
            {
                return 2;
            }
            if(player.adventure_point < apPrice)
            {
                return 1;
            }
            return 0;
        }

    }
}
