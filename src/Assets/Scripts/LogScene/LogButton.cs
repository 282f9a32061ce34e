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

    private bool isLastLog = false;

    private local.local_dungeon_log_details localDungeonLogDetails;

    void Start()
    {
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
        int sIndex;
        switch ((def.DungeonLogType)ldld.detailType)
        {
            case def.DungeonLogType.Arrive:
                sIndex = 0;
                break;
            case def.DungeonLogType.BattleSingle:
            case def.DungeonLogType.BattleMulti:
                sIndex = 1;
                break;
            case def.DungeonLogType.TreasureNotOpen:
            case def.DungeonLogType.TreasureTrap:
            case def.DungeonLogType.Treasure:
                sIndex = 2;
                break;
            case def.DungeonLogType.Trap:
                sIndex = 6;
                break;
            case def.DungeonLogType.SomeEvent:
                sIndex = 9;
                break;
            case def.DungeonLogType.Camp:
                sIndex = 11;
                break;
            case def.DungeonLogType.Return:
                sIndex = 3;
                break;
            case def.DungeonLogType.Annihilation:
                sIndex = 7;
                break;
            case def.DungeonLogType.Inn:
                sIndex = 10;
                break;
            case def.DungeonLogType.Continue:
                sIndex = 5;
                break;
            case def.DungeonLogType.End:
                sIndex = 8;
                break;
            case def.DungeonLogType.Portable:
                sIndex = 12;
                break;
            default:
                sIndex = 4;
                break;
        }

        image.sprite = logBackground[sIndex];

        var strs = ldld.title.Split('\n');
        titleText.text = strs[0];
        detailText.text = strs[1];
    }

    public void OnClick_LogButton()
    {
        if (!isLastLog)
        {
            util.MonoSingleton<AudioManager>.instance.PlayYes();
            mainScrollView.gameObject.SetActive(false);
            DetailLogPanel dlp = detailLogPanel.GetComponent<DetailLogPanel>();
            dlp.Open(localDungeonLogDetails);
        }
        else
        {
            util.MonoSingleton<AudioManager>.instance.PlayNo();
            util.MonoSingleton<GameManager>.instance.UnloadScene("Log");
        }
    }
}
