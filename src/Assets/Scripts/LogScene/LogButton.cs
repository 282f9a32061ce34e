/*
 * Acts as one row in the log list. SetInformation stores a dungeon log detail, picks a background
 * sprite from the entry's type and splits its title into two text lines. Clicking opens the stored
 * entry in DetailLogPanel and hides the main scroll view, except for an End entry, where the click
 * unloads the Log scene instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LogButton : MonoBehaviour
{
    [SerializeField]
    private Sprite[] logBackground;

    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text detailText;

    [SerializeField]
    private ScrollRect mainScrollView;
    [SerializeField]
    private GameObject detailLogPanel;

    /// <summary>
    /// Set by SetInformation for End entries; it switches the click from opening details to leaving
    /// the scene.
    /// </summary>
    private bool isLastLog = false;

    private local.local_dungeon_log_details localDungeonLogDetails;

    void Start()
    {
        // Normalizes scale and local position after the button is instantiated under a parent.
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
    }

    public void SetInformation(local.local_dungeon_log_details ldld)
    {
        if (ldld.detailType == (int)def.DungeonLogType.End)
        {
            isLastLog = true;
        }

        localDungeonLogDetails = ldld;

        Image image = GetComponent<Image>();
        int spriteIndex;
        // Maps each log type to an index into logBackground, with unlisted types using 4; the
        // highest index used is 12, so the array needs at least 13 sprites.
        switch ((def.DungeonLogType)ldld.detailType)
        {
            case def.DungeonLogType.Arrive:
                spriteIndex = 0;
                break;
            case def.DungeonLogType.BattleSingle:
            case def.DungeonLogType.BattleMulti:
                spriteIndex = 1;
                break;
            case def.DungeonLogType.TreasureNotOpen:
            case def.DungeonLogType.TreasureTrap:
            case def.DungeonLogType.Treasure:
                spriteIndex = 2;
                break;
            case def.DungeonLogType.Trap:
                spriteIndex = 6;
                break;
            case def.DungeonLogType.SomeEvent:
                spriteIndex = 9;
                break;
            case def.DungeonLogType.Camp:
                spriteIndex = 11;
                break;
            case def.DungeonLogType.Return:
                spriteIndex = 3;
                break;
            case def.DungeonLogType.Annihilation:
                spriteIndex = 7;
                break;
            case def.DungeonLogType.Inn:
                spriteIndex = 10;
                break;
            case def.DungeonLogType.Continue:
                spriteIndex = 5;
                break;
            case def.DungeonLogType.End:
                spriteIndex = 8;
                break;
            case def.DungeonLogType.Portable:
                spriteIndex = 12;
                break;
            default:
                spriteIndex = 4;
                break;
        }

        image.sprite = logBackground[spriteIndex];

        // The title must contain a newline: the text before it goes to titleText and the text
        // after it goes to detailText.
        var lines = ldld.title.Split('\n');
        titleText.text = lines[0];
        detailText.text = lines[1];
    }

    public void OnClick_LogButton()
    {
        if (!isLastLog)
        {
            util.MonoSingleton<AudioManager>.instance.PlayYes();
            mainScrollView.gameObject.SetActive(false);
            DetailLogPanel dlp = detailLogPanel.GetComponent<DetailLogPanel>();
            // Passes the entry stored by SetInformation, so SetInformation has to run before any
            // click.
            dlp.Open(localDungeonLogDetails);
        }
        else
        {
            util.MonoSingleton<AudioManager>.instance.PlayNo();
            util.MonoSingleton<GameManager>.instance.UnloadScene("Log");
        }
    }
}
