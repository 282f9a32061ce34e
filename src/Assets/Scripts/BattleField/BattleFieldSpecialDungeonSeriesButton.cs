/*
 * A button for a special dungeon series that stores the series id, name and type and shows the
 * name. For time-limited series, setSecondsLeftData starts a coroutine that adds the time left to
 * the name every half second. The enumerator is kept in routine so that OnEnable can restart it
 * after the GameObject is turned off and on again, since deactivation stops coroutines.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections;
using common;
using util;

/// <summary>
/// 戦場選択画面。紐ボタン
/// </summary>
public class BattleFieldSpecialDungeonSeriesButton : MonoBehaviour 
{
	[SerializeField,Header("Inspector")]		private		Sprite[]				SpecialDungeonSprite;

	[SerializeField]			private	Text			nameText;

	public int series_id;
	public string series_name;
    public int dungeon_type;
    

    IEnumerator routine;

    // Use this for initialization
    void Start () 
	{	
	}

    void OnEnable()
    {
        if (routine != null)
        {
            // Restarting the same enumerator resumes its endless loop rather than starting a new
            // one.
            StartCoroutine(routine);
        }
    }

    public void SetInformation(int num , int seriesId ,string seriesName, int dungeonType)
	{
		if(SpecialDungeonSprite.Length > num){
		}

		series_id = seriesId;
		series_name = seriesName;
        dungeon_type = dungeonType;
			
		nameText.text = seriesName;
    }
    public void setSecondsLeftData()
    {
        routine = updateTimeText();
        StartCoroutine(routine);
    }

    IEnumerator updateTimeText()
    {
        while (true)
        {
            long secondsLeft = GameManager.instance.GetSecondsLeftTimelimitDungeonStartDateTime();
            // For example, 3725 seconds shows as "01:02:05" in the smaller size tag.
            nameText.text = series_name +"　<size=28>" + "残り" + TimeSpan.FromSeconds(secondsLeft).ToString() + "</size>";
            yield return new WaitForSeconds(0.5f);
        }
    }
}
