/*
 * A singleton component that survives scene loads and carries selections between scenes: party,
 * characters, dungeon, gacha result, and the master table list used by the loading scene. It wraps
 * Unity scene loading, skips reloading the scene that is already active, and raises OnSceneResume
 * after an additive scene is unloaded. Server time is kept as an offset from the device clock, set
 * by SetCurrentDateTime. Period checks and the time-limited dungeon countdown all read the clock
 * through GetCurrentDateTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using util;

/// <summary>
/// シーン遷移と, シーンを跨いで持つ選択状態・時刻
/// </summary>
public class GameManager : MonoSingleton<GameManager>
{
	public long selectPartyID;
	public bool isChangeSceneBusy;
	public long selectBaseCharacter;
	public long selectStatusCharacter;
	public long selectMaterialCharacter;
	public common.KoukenPointBase koukenPointBase = new common.KoukenPointBase();
	public int[] gachaFusuma;
	public int selectDungeonID;
	public bool isBeginner;
	public int selectLogOrder;
	public List<string> mstList = new List<string>();
	public int selectPartyMemberIndex;
	public int mstSummonSeriesID;
	public bool isSeasonChange;
	public def.Rarity gachaRarity;
	public int gachaMstCharacterID;
	public double returnDays;
	public string latestVersion;
	public string currentSubScene;
	public int NavigatorWordsType;

	/// <summary>
	/// 加算シーンを閉じた時 (引数は閉じたシーン名)
	/// </summary>
	public event Action<string> OnSceneResume;

	private TimeSpan serverTimeOffset = TimeSpan.Zero;
	private int timelimitDungeonMinutes;
	private DateTime timelimitDungeonStartDateTime = DateTime.MinValue;

	void Awake()
	{
		// When this is not the singleton instance, only this component is destroyed, not its
		// GameObject. The first instance is then kept across loads by DontDestroyOnLoad.
		if (this != instance)
		{
			Destroy(this);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	public void ChangeScene(string sceneName, bool isReload = false)
	{
		// Returns early only when no reload is requested, the name equals currentSubScene, and
		// that scene is already active. Passing isReload = true always loads.
		if (!isReload && sceneName == currentSubScene && SceneManager.GetActiveScene().name == sceneName)
		{
			return;
		}
		isChangeSceneBusy = true;
		currentSubScene = sceneName;
		SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
	}

	public void ChangeSubScene(string sceneName)
	{
		ChangeScene(sceneName);
	}

	public void InitMenuScene()
	{
		MenuManager menu = MonoSingleton<MenuManager>.instance;
		menu.ShowBar();
		menu.UpdateUserData();
	}

	public void AdditiveScene(string sceneName)
	{
		SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
	}

	public void UnloadScene(string sceneName)
	{
		SceneManager.UnloadScene(sceneName);
		if (OnSceneResume != null)
		{
			OnSceneResume(sceneName);
		}
	}

	public DateTime GetCurrentDateTime()
	{
		return DateTime.Now + serverTimeOffset;
	}

	public void SetCurrentDateTime(string currentDateTime)
	{
		// The offset is server time minus device time. For example, a server 10 seconds ahead
		// makes every later GetCurrentDateTime add 10 seconds. DateTime.Parse throws on unreadable
		// text.
		serverTimeOffset = DateTime.Parse(currentDateTime) - DateTime.Now;
	}

	public void SetTimelimitDungeonMinutes(int minutes)
	{
		timelimitDungeonMinutes = minutes;
	}

	public void SetTimelimitDungeonStartDateTime(string startDateTime)
	{
		timelimitDungeonStartDateTime = string.IsNullOrEmpty(startDateTime) ? DateTime.MinValue : DateTime.Parse(startDateTime);
	}

	/// <summary>
	/// 期間限定戦場の残り秒数 (0 なら終了)
	/// </summary>
	public long GetSecondsLeftTimelimitDungeonStartDateTime()
	{
		if (timelimitDungeonStartDateTime == DateTime.MinValue)
		{
			return 0;
		}
		// The end is the start plus the limit minutes. With a 30-minute limit, 5 minutes after the
		// start gives 1500 seconds. Past the end the value is negative and is clamped to 0.
		TimeSpan left = timelimitDungeonStartDateTime.AddMinutes(timelimitDungeonMinutes) - GetCurrentDateTime();
		return Math.Max(0, (long)left.TotalSeconds);
	}

	public bool IsInPeriod(DateTime start, DateTime end)
	{
		DateTime now = GetCurrentDateTime();
		// Both ends are inclusive.
		return start <= now && now <= end;
	}

	public bool CheckInTime(DateTime start, DateTime end)
	{
		return IsInPeriod(start, end);
	}
}
