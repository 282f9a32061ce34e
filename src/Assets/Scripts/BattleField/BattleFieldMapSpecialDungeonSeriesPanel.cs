/*
 * Lists the released special dungeon series as buttons and forwards a choice to the dungeon info
 * panel. Start builds the list only once. It stores the time-limited dungeon start time from
 * player data in GameManager, reads the remaining seconds, and asks DungeonDatabase for the series
 * released for that value. Open only reactivates the panel and resets the subtitle, so the buttons
 * built in Start stay across Close and Open. Return hides this panel and shows the map zoom and
 * the normal dungeon panel again.
 */
using UnityEngine;
using def;
using common;
using UnityEngine.UI;
using System.Collections.Generic;
using util;


namespace BattleField{
/// <summary>
/// 戦場選択画面。
/// </summary>
	public class BattleFieldMapSpecialDungeonSeriesPanel : MonoBehaviour 
	{
		[SerializeField,Header("Inspector")]	private SubTitle subTitle;
		[SerializeField]	private	Transform			seriesButtonLayoutTransform;
        [SerializeField]	private	BattleFieldMapSpecialDungeonInfoPanel	specialDungeonInfoPanel;
        [SerializeField]	private Text 	ticketText = null;
        [SerializeField] private BattleFieldMapZoom mapZoom;
        [SerializeField] private BattleFieldMapNormalDungeonPanel normalDungeonPanel;
        [SerializeField,Header("Prefab")]	private BattleFieldSpecialDungeonSeriesButton specialDungeonSeriesButton;

        // Use this for initialization
        void Start () 
		{
            Ticket ticket = SupplyDatabase.GetTicketStack(1);
            ticketText.text = ticket.Count.ToCommaFormat();
            // This must run before the seconds-left call so that the remaining time comes from the
            // current player value.
            GameManager.instance.SetTimelimitDungeonStartDateTime(PlayerDatabase.GetTimelimitDungeonStartDatetime());
            long seconds = GameManager.instance.GetSecondsLeftTimelimitDungeonStartDateTime();
            List<Dungeon> releaseDungeons = DungeonDatabase.getDungeonReleaseSeriesList(seconds);
            for (int i = 0; i < releaseDungeons.Count; i++)
            {
                BattleFieldSpecialDungeonSeriesButton battleFieldButton = Instantiate(specialDungeonSeriesButton);
                battleFieldButton.name += releaseDungeons[i].series_id;
                battleFieldButton.transform.SetParent(seriesButtonLayoutTransform, false);
                // i % 3 cycles 0, 1, 2, 0, … by list position.
                battleFieldButton.SetInformation(i % 3, releaseDungeons[i].series_id, releaseDungeons[i].series_name, releaseDungeons[i].dungeon_type);
                // Only time-limited series start a countdown label; other types keep the plain
                // series name.
                if(releaseDungeons[i].dungeon_type == (int)DungeonDatabase.DUNGEON_TYPE.TIMELIMIT){
                    battleFieldButton.setSecondsLeftData();
                }
            }
        }

        public void OnClick_DungeonButton(BattleFieldSpecialDungeonSeriesButton btn)
		{
            AudioManager.instance.PlayYes();
            // The info panel rebuilds its dungeon buttons from the series id and dungeon type
            // passed here, before this panel closes.
            specialDungeonInfoPanel.Open( btn.series_id,btn.series_name, btn.dungeon_type); 
            this.Close();
		}
				
		public void OnClick_ReturnButton()
        {
            AudioManager.instance.PlayReturn();
            Close();
            mapZoom.gameObject.SetActive(true);
            normalDungeonPanel.Open(false);
        }

        public void Open()
        {
            this.gameObject.SetActive(true);
            subTitle.SetInformation("◆戦場選択　" + "<size=24>" + "地域を選択してください" + "</size>");
        }
		
		public void Close()
		{
			this.gameObject.SetActive(false);
		}


    }
}
