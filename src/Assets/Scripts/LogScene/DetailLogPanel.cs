/*
 * Shows one dungeon log entry in a panel. Open stores the entry's log id, number, type and monster
 * list, clears the enemy portraits and activates the object, which makes Unity run OnEnable.
 * OnEnable picks a background from the log id and plays music. For battle entries it loads enemy
 * portraits through an AssetBundleGetter and then shows the battle text one page at a time; other
 * entries get their full text at once. The paging counters and requestEnemyData are shared by
 * InitCharaPort, its load callback, UpdateBattleLog and the page buttons, while the return button
 * hides the panel and shows the main scroll view again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class DetailLogPanel : MonoBehaviour
{
    [Header("Inspector")]
    [SerializeField]
    private ScrollRect mainScrollView;
    [SerializeField]
    private ScrollRect scrollView;
    [SerializeField]
    private Text logText;
    [SerializeField]
    private Text pageText;
    [SerializeField]
    private GameObject PageFrame;
    [SerializeField]
    private Button[] pageButton;
    [SerializeField]
    private Image bg;
    [SerializeField]
    private Image[] enemies;

    [Header("Sources")]
    [SerializeField]
    private Sprite[] bgSources;

    [Header("Prefabs")]
    public AssetBundleGetter assetBundleGetter;

    /// <summary>
    /// Monster ids of the opened entry, set by Open; a 0 marks an empty slot that InitCharaPort
    /// skips.
    /// </summary>
    private int[] monsters;

    /// <summary>
    /// Defaults used until Open replaces them; OnEnable reads all three to choose what to show.
    /// </summary>
    private int local_dungeon_log_id = 1;
    private int logNumber = 1;
    private def.DungeonLogType logType = def.DungeonLogType.Arrive;
    /// <summary>
    /// The int value of each member is used as an index into pageButton and is the argument
    /// OnClick_BattleLogPage receives, so 0 is First and 3 is Last.
    /// </summary>
    private enum MovePage { First, Prev, Next, Last }
    /// <summary>
    /// Source text for the DisplayLogText typewriter coroutine, assigned only through SetLog.
    /// </summary>
    public string log
    {
        get;
        private set;
    }
    private Coroutine disp;

    /// <summary>
    /// Pages are 1-based; OnClick_BattleLogPage keeps currentBattlePage within 1..totalBattlePage.
    /// </summary>
    private int totalBattlePage;
    private int currentBattlePage;

    /// <summary>
    /// One dictionary per battle page, read at currentBattlePage - 1; key i + 1 belongs to the i-th
    /// entry of requestEnemyData.
    /// </summary>
    private List<Dictionary<int, int>> enemyDatas;

    /// <summary>
    /// Asset keys in request order. The same list keys the loaded dictionary and maps each position
    /// to an enemies slot, so it has to stay unchanged between InitCharaPort and its callback.
    /// </summary>
    private List<KeyValuePair<def.AssetBundleType, string>> requestEnemyData = new List<KeyValuePair<def.AssetBundleType, string>>();

    private void OnEnable()
    {
        // The background cycles by log id, e.g. id 7 with 3 sprites gives 7 % 3 = 1.
        int index = local_dungeon_log_id % bgSources.Length;
        bg.sprite = bgSources[index];
        scrollView.verticalNormalizedPosition = 1f;

        switch (logType)
        {
            case def.DungeonLogType.BattleMulti:
            case def.DungeonLogType.BattleSingle:
                util.MonoSingleton<AudioManager>.instance.PlayBGM("battle", 0.95f);
                totalBattlePage = DungeonDatabase.GetBattleLogTotalPageCount(local_dungeon_log_id,logNumber);
                currentBattlePage = 1;
                PageFrame.SetActive(true);
                // Text and page buttons are filled in only after the portraits finish loading, by
                // OnCompleteCharaPort calling UpdateBattleLog.
                InitCharaPort();
                break;
            default:
                util.MonoSingleton<AudioManager>.instance.PlayBGM("expedition", 0.95f);
                logText.text = DungeonDatabase.GetLogDetail(local_dungeon_log_id, logNumber, logText.fontSize);
                PageFrame.SetActive(false);
                break;
        }

    }

    private void InitCharaPort()
    {
        enemyDatas = DungeonDatabase.GetBattleLogEnemies(local_dungeon_log_id, logNumber, monsters);

        requestEnemyData.Clear();
        for (int i = 0; i < monsters.Length; i++)
        {
            if (monsters[i] == 0) continue;

            string imageData = DungeonDatabase.GetMonsterImage(monsters[i]);

            if (string.IsNullOrEmpty(imageData)) continue;

            // A mons_ name uses its second underscore-separated part as the bundle name; a chara_
            // name parses its third part as a character id, e.g. chara_x_12 gives id 12, and
            // requests that character's asset_bundle_id.
            if (imageData.IndexOf("mons_") == 0)
            {
                requestEnemyData.Add(new KeyValuePair<def.AssetBundleType, string>(def.AssetBundleType.mons, imageData.Split('_')[1]));
            }
            else if (imageData.IndexOf("chara_") == 0)
            {
                var id = int.Parse(imageData.Split('_')[2]);
                var characterData = CharacterDatabase.GetMstCharacterData(id);
                // Skipped entries make requestEnemyData shorter than the count of nonzero
                // monsters.
                if (characterData == null) continue;
                requestEnemyData.Add(new KeyValuePair<def.AssetBundleType, string>(def.AssetBundleType.chara_port, characterData.asset_bundle_id.ToString()));
            }
        }

        // A new getter instance is created each time; it hands the loaded objects to
        // OnCompleteCharaPort.
        AssetBundleGetter getter = Instantiate(assetBundleGetter);
        getter.Setup(requestEnemyData, OnCompleteCharaPort);
    }

    private void OnCompleteCharaPort(Dictionary<KeyValuePair<def.AssetBundleType, string>, Object> dict)
    {
        for (int i = 0; i < requestEnemyData.Count; i++)
        {
            Sprite sprite = dict[requestEnemyData[i]] as Sprite;
            // With exactly two enemies the portraits go into slots 3 and 4 rather than 0 and 1;
            // any other count fills from slot 0.
            var index = requestEnemyData.Count == 2 ? i + 3 : i;
            enemies[index].sprite = sprite;
        }

        UpdateBattleLog();
    }

    private void UpdateBattleLog()
    {
        logText.text = DungeonDatabase.GetBattleLogDetail(local_dungeon_log_id, logNumber, currentBattlePage, logText.fontSize);
        pageText.text = currentBattlePage + "/" + totalBattlePage;
        scrollView.verticalNormalizedPosition = 1f;

        // A single page disables all four buttons, the first page disables First and Prev, the
        // last page disables Next and Last, and a middle page enables all four.
        if (totalBattlePage == 1)
        {
            for (int i = 0; i < pageButton.Length; i++)
            {
                pageButton[i].interactable = false;
            }
        }
        else if (currentBattlePage == 1)
        {
            pageButton[(int)MovePage.First].interactable = false;
            pageButton[(int)MovePage.Prev].interactable = false;
            pageButton[(int)MovePage.Next].interactable = true;
            pageButton[(int)MovePage.Last].interactable = true;
        }
        else if (currentBattlePage == totalBattlePage)
        {
            pageButton[(int)MovePage.First].interactable = true;
            pageButton[(int)MovePage.Prev].interactable = true;
            pageButton[(int)MovePage.Next].interactable = false;
            pageButton[(int)MovePage.Last].interactable = false;
        }
        else
        {
            pageButton[(int)MovePage.First].interactable = true;
            pageButton[(int)MovePage.Prev].interactable = true;
            pageButton[(int)MovePage.Next].interactable = true;
            pageButton[(int)MovePage.Last].interactable = true;
        }

        var data = enemyDatas[currentBattlePage - 1];

        for (int i = 0; i < requestEnemyData.Count; i++)
        {
            var index = requestEnemyData.Count == 2 ? i + 3 : i;
            // Uses the same two-enemy slot offset as OnCompleteCharaPort so each visibility flag
            // lands on the portrait it belongs to; a value of -1 or lower hides that enemy on this
            // page.
            enemies[index].enabled = data[i + 1] > -1;
        }
    }

    public void OnClick_BattleLogPage(int n)
    {
        util.MonoSingleton<AudioManager>.instance.PlaySelect();

        switch ((MovePage)n)
        {
            case MovePage.First:
                currentBattlePage = 1;
                break;
            case MovePage.Prev:
                // Decrement then clamp: from page 1, Prev stays on 1.
                currentBattlePage--;
                if (currentBattlePage <= 1)
                {
                    currentBattlePage = 1;
                }
                break;
            case MovePage.Next:
                currentBattlePage++;
                // From the last page, Next stays on totalBattlePage.
                if (currentBattlePage >= totalBattlePage)
                {
                    currentBattlePage = totalBattlePage;
                }
                break;
            case MovePage.Last:
                currentBattlePage = totalBattlePage;
                break;
            default:
                break;
        }

        UpdateBattleLog();
    }

    /// <summary>
    /// Appends log to logText one character per WAIT_FOR_FPS_30 wait and keeps the view scrolled to
    /// the bottom. At a '&lt;' it searches from just before that point for a color tag; if one is
    /// found, it reveals the tag's inner text character by character, then moves i past the tag.
    /// </summary>
    private IEnumerator DisplayLogText()
    {
        for(int i = 0; i < log.Length; i++)
        {
            if (log[i].ToString() != "<")
            {
                logText.text += log[i].ToString();

            }
            else
            {
                string originalText = log.Substring(0, i);
                string richText = log.Substring(i - 1);
                Match match = Regex.Match(richText, @"<color=(?<color>.*?)>(?<text>.*?)</color>");
                if (match.Success)
                {
                    string matchText = match.Value;
                    string innerText = Regex.Replace(matchText, @"<color=(?<color>.*?)>(?<text>.*?)</color>", @"${text}");
                    string colorText = Regex.Replace(matchText, @"<color=(?<color>.*?)>(?<text>.*?)</color>", @"${color}");

                    for (int j = 0; j < innerText.Length; j++)
                    {
                        // Rebuilds the whole text on each step: the prefix before i plus a
                        // complete color tag around the first j inner characters, so the Text
                        // never holds an unclosed tag.
                        logText.text = originalText + "<color=" + colorText + ">" + innerText.Substring(0, j) + "</color>";
                        scrollView.verticalNormalizedPosition = 0f;
                        yield return def.Time.WAIT_FOR_FPS_30;
                    }
                    // For a tag starting at i, this puts the loop's next i just after the closing
                    // tag, e.g. a 20-character tag at i = 5 sets i to 24, then 25.
                    i = i + (matchText.Length - 1);
                }
                else
                {
                    logText.text += log[i].ToString();
                }
            }
            scrollView.verticalNormalizedPosition = 0f;
            yield return def.Time.WAIT_FOR_FPS_30;
        }
    }

    public void SetLog(string log)
    {
        this.log = log;
    }

    /// <summary>
    /// Open sets the fields OnEnable reads, empties the text and hides every portrait before
    /// activating; if the panel is already active, SetActive(true) does not run OnEnable again.
    /// </summary>
    public void Open(local.local_dungeon_log_details localDungeonLogDetails)
    {
        this.local_dungeon_log_id = (int)localDungeonLogDetails.local_dungeon_log_id;
        this.logNumber = (int)localDungeonLogDetails.logNo;
        this.logType = (def.DungeonLogType)localDungeonLogDetails.detailType;

        this.logText.text = string.Empty;

        monsters = localDungeonLogDetails.Monsters;

        for (int i = 0; i < enemies.Length; i++)
        {
            enemies[i].sprite = null;
            enemies[i].enabled = false;
        }

        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void OnClick_LogView()
    {
    }

    public void OnClick_ReturnButton()
    {
        util.MonoSingleton<AudioManager>.instance.PlayReturn();

        // Restores the expedition music that the battle branch of OnEnable may have replaced.
        util.MonoSingleton<AudioManager>.instance.PlayBGM("expedition", 0.95f);
        Close();
        mainScrollView.gameObject.SetActive(true);
    }
}
