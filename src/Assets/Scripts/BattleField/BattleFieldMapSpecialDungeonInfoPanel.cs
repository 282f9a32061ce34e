/*
 * Lists the dungeons of one special series as buttons and sends the player's pick either to the
 * dungeon check panel or back to the series panel. Open with arguments activates the panel, sets
 * the subtitle and rebuilds the whole button list, while the parameterless Open only reactivates
 * it and keeps the existing buttons. Start fills the ticket count from ticket stack 1 once, on the
 * first activation.
 */
using UnityEngine;
using def;
using common;
using UnityEngine.UI;
using System.Collections.Generic;
using util;


namespace BattleField{
/// <summary>
/// 特殊Dungeon ボタン選択画面
/// </summary>
	public class BattleFieldMapSpecialDungeonInfoPanel : MonoBehaviour 
	{
		[SerializeField,Header("Inspector")]	private SubTitle subTitle;
		[SerializeField]	private Transform seriesButtonLayoutTransform;
        [SerializeField]	private Text  ticketText = null;		
        [SerializeField,Header("Prefab")]	private BattleFieldSpecialDungeonInfoButton specialDungeonSeriesButton;
        [SerializeField]	private Image starImage = null;		
        [SerializeField,Header("Panel")] private BattleFieldMapSpecialDungeonSeriesPanel dungeonSeriesPanel;
        [SerializeField] private BattleFieldMapCheckDungeonPanel checkdungeonPanel;

        // Use this for initialization
        void Start () 
		{
            Ticket ticket = SupplyDatabase.GetTicketStack(1);
            ticketText.text = ticket.Count.ToCommaFormat();
        }
		
		public void Open(int series_id, string series_name,int dungeon_type)
		{
            this.gameObject.SetActive(true);
            subTitle.SetInformation("◆戦場選択　" + "<size=24>" + "戦場を選択してください"+ "</size>");
            CreateDungeon( series_id, dungeon_type);
        }


        private void CreateDungeon(int seriesId, int dungeonType )
        {
            // Clears the buttons from any earlier Open, so opening the same or another series
            // twice doesn't stack duplicate buttons.
            seriesButtonLayoutTransform.DestroyChildren();
            List<int> ids = DungeonDatabase.getDungeonReleaseIdList();
            List<Dungeon> dungeons = DungeonDatabase.GetDungeons(seriesId);
            for( int i = 0 ; i < dungeons.Count ; i++){
                // Only dungeons whose id is in the release list get a button, so a series with
                // none released leaves the layout empty.
                if (!ids.Contains(dungeons[i].id))
                {
                    continue;
                }
                BattleFieldSpecialDungeonInfoButton battleFieldButton = Instantiate(specialDungeonSeriesButton);
                battleFieldButton.name += dungeons[i].id;
                battleFieldButton.transform.SetParent(seriesButtonLayoutTransform, false);
                // i % 3 follows the position in the full series list, skipped dungeons included:
                // if index 1 is skipped, the dungeons at 0 and 2 get 0 and 2.
                battleFieldButton.SetInformation(i % 3, dungeons[i].id , UnityEngine.Random.Range(0, 100),  dungeons[i].name, dungeonType, dungeons[i].sp_ticket_num);
            }
        }

        public void OnClick_DungeonButton(BattleFieldSpecialDungeonInfoButton btn)
		{
            AudioManager.instance.PlayYes();
            // The panel is hidden before the check panel opens; the check panel receives the
            // dungeon id and this GameObject.
            this.Close();
            checkdungeonPanel.Open(btn.dungeon_id, this.gameObject);

        }

        public void Open()
        {
            this.gameObject.SetActive(true);
        }
        public void Close()
        {
            this.gameObject.SetActive(false);
        }


        public void OnClick_ReturnBUtton()
        {
            AudioManager.instance.PlayReturn();
            Close();
            // The series panel's Open also resets the subtitle text.
            dungeonSeriesPanel.Open();
        }

    }
}
