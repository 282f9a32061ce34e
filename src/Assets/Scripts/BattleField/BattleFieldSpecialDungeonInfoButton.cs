/*
 * A button for one dungeon in a special series. It holds the dungeon's id, name and type and a
 * value passed in as progress, for the info panel's click handler to read. SetInformation stores
 * these values and shows the name and the ticket count in comma format.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections;
using common;
using util;

namespace BattleField
{
/// <summary>
/// 戦場選択画面。戦場ボタン
/// </summary>
public class BattleFieldSpecialDungeonInfoButton : MonoBehaviour
{
        [SerializeField,Header("Inspector")] private Sprite[]				DungeonSprite;
		[SerializeField]	private Text nameText;
        [SerializeField]	private Text countText;

        public int  num;
        public int  dungeon_id;
		public int  progress;
		public string		dungeon_name;
        public int dungeon_type;


        // Use this for initialization
        void Start () 
		{	
		}
		
		private void OnEnable()
		{
		}

        public void SetInformation(int num, int dungeonId ,int progress,  string dungeonName,int dungeonType,  int ticketCount)
		{
            if (DungeonSprite.Length > num)
            {
            }

            this.num = num;
            dungeon_id = dungeonId;
			this.progress  = progress;
            dungeon_name = dungeonName;
            this.dungeon_type = dungeonType;
            nameText.text = dungeonName;
            // For example, 1200 is shown as the comma-formatted count.
            countText.text = ticketCount.ToCommaFormat();
        }

        //残り日数表示のために必要なんで、残しといてください。
        IEnumerator updateTimeText()
        {
            while (true)
            {
                long secondsLeft = GameManager.instance.GetSecondsLeftTimelimitDungeonStartDateTime();
                nameText.text = dungeon_name + " 残り" + TimeSpan.FromSeconds(secondsLeft).ToString();
                yield return new WaitForSeconds(0.5f);
            }
        }
    }
}
