/*
 * Persistent singleton for the menu chrome: the status bar texts, the tab bar, badge counters, a
 * sliding menu button and beginner-hint arrows on the MyPage and Quest tabs. Duplicates destroy
 * themselves in Awake. Start fills the texts and builds the button's show and hide tween settings,
 * so ShowMenuButton and HideMenuButton rely on Start having run. ChangeSubScene switches scenes
 * through GameManager, then moves the hint arrows according to
 * PlayerPrefsHelper.BeginnerHintProgress and the shared BeginnerHint.subProgress counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using common;
using trn;

public class MenuManager : util.MonoSingleton<MenuManager> {

	//--- SerializeField ---
	[SerializeField][Header("Inspector")]
	private GameObject statusBar;
	[SerializeField]
	private GameObject tabBar;
	[SerializeField]
	private Text	PlayerNameText;
	[SerializeField]
	private Text	ClanNameText;
	[SerializeField]
	private Text	GameCoinText;
	[SerializeField]
	private Text	AdventurePointText;
	[SerializeField]
	private Text	RGText;
	[SerializeField]
	private menu.MenuCover cover;
	[SerializeField]
	private GameObject questFukidashi;
	[SerializeField]
	private Text questCount;
	[SerializeField]
	private GameObject templeFukidashi;
	[SerializeField]
	private Text templeCount;
	[SerializeField]
	private GameObject menuButton;
	//--- SerializeField : Perfab ---
	[SerializeField][Header("Perfabs")]
	private GameObject allowAnime;
	[SerializeField]
	private RectTransform allowMyPageContainer;
	[SerializeField]
	private RectTransform allowQuestContainer;

	//--- member ---
	private Hashtable showMenuHash;
	private Hashtable hideMenuHash;

	void Awake()
	{
		// Any copy other than the singleton instance destroys its whole GameObject and stops, so
		// only the first one survives scene loads.
		if (this != instance) {
			Destroy (gameObject);
			return;
		}
		DontDestroyOnLoad (gameObject);
	}

	// Use this for initialization
	void Start ()
	{
		UpdateUserData ();
		RGText.color =  def.GameSystem.GetCoinColor (def.CoinType.rg);

		// The shown position is the button's local x as placed at Start. Hiding slides it 100
		// units to the right of that, and both moves take 0.28 s.
		showMenuHash = iTween.Hash (
			"x", menuButton.transform.localPosition.x,
			"islocal", true,
			"time", 0.28f,
			"easeType", iTween.EaseType.easeOutQuad);

		hideMenuHash = iTween.Hash (
			"x", menuButton.transform.localPosition.x + 100f,
			"islocal", true,
			"time", 0.28f,
			"easeType", iTween.EaseType.easeInQuad);
	}

	/// <summary>
	/// Each Text is checked because Unity treats a missing reference as false, so unassigned fields
	/// are skipped.
	/// </summary>
	public void UpdateUserData(){

		common.Player player = PlayerDatabase.GetPlayerData ();
    if (PlayerNameText) {
      PlayerNameText.text = player.name;
    }
    if (ClanNameText) {
      ClanNameText.text = player.clan_name;
    }
    if (GameCoinText) {
      // "{0, 10:#,0}" groups thousands and right-aligns to 10 characters: 1234567 becomes "
      // 1,234,567".
      GameCoinText.text = string.Format ("{0, 10:#,0}", player.game_coin);
    }
    if (RGText) {
      // RG shows charged plus free RG as one number, padded to 7 characters.
      RGText.text = string.Format ("{0, 7:#,0}", player.charge_rg + player.free_rg);
    }
    if (AdventurePointText) {
      AdventurePointText.text = string.Format ("{0, 6:#,0}", player.adventure_point);
    }
	}
  /// <summary>
  /// Same as the other overload, but reads a trn_Player passed in instead of PlayerDatabase.
  /// </summary>
  public void UpdateUserData(trn.trn_Player trn_player){
    if (PlayerNameText) {
      PlayerNameText.text = trn_player.name;
    }
    if (ClanNameText) {
      ClanNameText.text = trn_player.clan_name;
    }
    if (GameCoinText) {
      GameCoinText.text = string.Format ("{0, 10:#,0}", trn_player.Game_coin);
    }
    if (RGText) {
      RGText.text = string.Format ("{0, 7:#,0}", trn_player.charge_rg + trn_player.free_rg);
    }
    if (AdventurePointText) {
      AdventurePointText.text = string.Format ("{0, 6:#,0}", trn_player.adventure_point);
    }
  }

  public void ChangeSubScene(string sceneName){

		AudioManager.instance.PlayYes ();
		GameManager.instance.ChangeSubScene (sceneName);

    // For hint steps 1 and 4 the target tab is Quest; for steps 2 and 3 it is MyPage. Reaching the
    // target while subProgress is 0 advances subProgress and removes the arrow. Going anywhere
    // else resets subProgress to 0 and puts a fresh arrow on the target tab. Reaching the target
    // with subProgress already above 0 changes nothing.
    if (PlayerPrefsHelper.BeginnerHintProgress == 1 && BeginnerHint.subProgress == 0
      && sceneName == "Quest") {
      BeginnerHint.subProgress++;
      allowQuestContainer.DestroyChildren ();
    }else if (PlayerPrefsHelper.BeginnerHintProgress == 1 && sceneName != "Quest") {
      BeginnerHint.subProgress = 0;
      // Children are cleared before instancing, so repeated scene changes never stack arrows.
      allowQuestContainer.DestroyChildren ();
      allowQuestContainer.InstantiateChild (allowAnime, string.Empty);
    }

    if (PlayerPrefsHelper.BeginnerHintProgress == 2 && BeginnerHint.subProgress == 0
      && sceneName == "MyPage") {
      BeginnerHint.subProgress++;
      allowMyPageContainer.DestroyChildren ();
    }else if (PlayerPrefsHelper.BeginnerHintProgress == 2 && sceneName != "MyPage") {
      BeginnerHint.subProgress = 0;
      allowMyPageContainer.DestroyChildren ();
      allowMyPageContainer.InstantiateChild (allowAnime, string.Empty);
    }

    if (PlayerPrefsHelper.BeginnerHintProgress == 3 && BeginnerHint.subProgress == 0
      && sceneName == "MyPage") {
      BeginnerHint.subProgress++;
      allowMyPageContainer.DestroyChildren ();
    }else if (PlayerPrefsHelper.BeginnerHintProgress == 3 && sceneName != "MyPage") {
      BeginnerHint.subProgress = 0;
      allowMyPageContainer.DestroyChildren ();
      allowMyPageContainer.InstantiateChild (allowAnime, string.Empty);
    }

    if (PlayerPrefsHelper.BeginnerHintProgress == 4 && BeginnerHint.subProgress == 0
      && sceneName == "Quest") {
      BeginnerHint.subProgress++;
      allowQuestContainer.DestroyChildren ();
    }else if (PlayerPrefsHelper.BeginnerHintProgress == 4 && sceneName != "Quest") {
      BeginnerHint.subProgress = 0;
      allowQuestContainer.DestroyChildren ();
      allowQuestContainer.InstantiateChild (allowAnime, string.Empty);
    }
  }

	public void ShowBar(){
		if (statusBar)
			statusBar.SetActive (true);
		if (tabBar)
			tabBar.SetActive (true);

    // Puts the Quest arrow back whenever the bars reappear during step 1, before the Quest tab has
    // been reached.
    if (PlayerPrefsHelper.BeginnerHintProgress == 1 
      && BeginnerHint.subProgress == 0) {
      allowQuestContainer.DestroyChildren ();
      allowQuestContainer.InstantiateChild (allowAnime, string.Empty);
    }

  }

	public void HideBar(){
		if (statusBar)
			statusBar.SetActive (false);
		if (tabBar)
			tabBar.SetActive (false);
	}

	public string GetUserName(){
		if (PlayerNameText)
			return PlayerNameText.text;
		return string.Empty;
	}

	public IEnumerator FadeIn(){
		yield return StartCoroutine (cover.FadeIn ());
	}

	public IEnumerator FadeOut(){
		yield return StartCoroutine (cover.FadeOut ());
	}

	/// <summary>
	/// IsNeedTemple reports two counts through out parameters. The badge shows their sum, is hidden
	/// at 0 and is capped at "99", so 120 shows 99.
	/// </summary>
	public void UpdateTempleCount(){
		int countLv;
		int countSkill;
		CharacterDatabase.IsNeedTemple (out countLv, out countSkill);

		int total = countLv + countSkill;
		templeFukidashi.SetActive (total > 0);
		templeCount.text = total > 99 ? "99" : total.ToString ();
	}
	public void SetTempleCount(int count){
		templeFukidashi.SetActive (count > 0);
		templeCount.text = count > 99 ? "99" : count.ToString ();
	}

	/// <summary>
	/// With the default of 0 the badge is hidden.
	/// </summary>
	public void SetQuestClearCount(int count = 0){
		questFukidashi.SetActive (count > 0);
		questCount.text = count > 99 ? "99" : count.ToString ();
	}

	/// <summary>
	/// Reflects the badge state set by the last SetQuestClearCount, not any quest data.
	/// </summary>
	public bool IsQuestClear{
		get{
			return questFukidashi.activeSelf;
		}
	}

	public void ShowMenuButton(){
		// Stopping first keeps a running tween from fighting the new one when show and hide are
		// called in quick succession.
		iTween.Stop (menuButton);
		iTween.MoveTo (menuButton, showMenuHash);
	}

	public void HideMenuButton(){
		iTween.Stop (menuButton);
		iTween.MoveTo (menuButton, hideMenuHash);
	}

	/// <summary>
	/// Only "MyPage" and "Quest" have arrows; any other scene name does nothing. The old arrow is
	/// always removed, and a new one is created only when isShow is true.
	/// </summary>
	public void SetAllow(string scene, bool isShow){
		if (scene == "MyPage"){
			allowMyPageContainer.DestroyChildren ();
			if (isShow)
				allowMyPageContainer.InstantiateChild (allowAnime, string.Empty);
		}else if (scene == "Quest"){
			allowQuestContainer.DestroyChildren ();
			if (isShow)
				allowQuestContainer.InstantiateChild (allowAnime, string.Empty);
		}
	}

}
