/*
 * Animates the map zooming toward a per-series spot and back, using iTween. Start loads
 * tab-separated lines from the Resources asset "Data/mapZoomData" into a dictionary keyed by
 * series id, holding the target x, y and scale. It also records the starting local position and
 * scale. ZoomIn tweens scale and position to a series' entry and tells the normal dungeon panel
 * when the move finishes. ZoomOut tweens back to the recorded defaults.
 */
using UnityEngine;
using UnityEngine.UI;
using common;
using System.Collections;
using System.Collections.Generic;

namespace BattleField
{
public class BattleFieldMapZoom : MonoBehaviour
{
	[SerializeField]
	private BattleFieldMapNormalDungeonPanel normalDungeonPanel;

    [SerializeField]
    private RectTransform rectTransform;

    private Vector2 defaultLocalPosition;
    private Vector3 defaultScale;

    public bool isZoomIn = false;

    private Dictionary<int, MapInfo> mapInfoData = new Dictionary<int, MapInfo>();

    // Use this for initialization
    private void Start()
    {
        TextAsset textAsset = Resources.Load ("Data/mapZoomData") as TextAsset;
        // Line endings are normalised to LF before splitting, and blank lines are dropped.
        string[] lines = textAsset.text.GetLineEndingToLF().Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i <lines.Length; i++){
            string[] datas = lines[i].Split('\t');
            // Each line needs at least four tab fields: series id, x, y and scale. A repeated id
            // makes Add throw, and a non-numeric field makes Parse throw.
            mapInfoData.Add(int.Parse(datas[0]), new MapInfo(int.Parse(datas[1]), int.Parse(datas[2]), float.Parse(datas[3])));
        }

        defaultLocalPosition = new Vector2(rectTransform.localPosition.x, rectTransform.localPosition.y);
        defaultScale = rectTransform.localScale;
    }

    public void ZoomIn(int series_id)
    {
        isZoomIn = true;

        // Stops any running tween so that the new zoom doesn't fight an earlier one.
        iTween.Stop(this.gameObject);
        // Throws KeyNotFoundException if the series id had no line in the data.
        MapInfo mapInfo = mapInfoData[series_id];

        Hashtable hash = iTween.Hash("x", mapInfo.scale, "y", mapInfo.scale, "time", 0.48f, "easetype", iTween.EaseType.easeInQuart);
        iTween.ScaleTo(this.gameObject, hash);
        // Only the move tween carries the completion callback; both tweens take the same 0.48 s.
        hash = iTween.Hash("x", mapInfo.x, "y", mapInfo.y, "time", 0.48f, "easetype", iTween.EaseType.easeInQuart, "islocal", true, "oncomplete", "OnCompleteZoomIn");
        iTween.MoveTo(this.gameObject, hash);
    }

    private void OnCompleteZoomIn()
    {
        normalDungeonPanel.CompleteZoomIn();
    }

    public void ZoomOut()
    {
        // Already at the default scale, so nothing is done and isZoomIn keeps its value.
        if(rectTransform.localScale == defaultScale)
        {
            return;
        }

        isZoomIn = false;
        iTween.Stop(this.gameObject);
        Hashtable hash = iTween.Hash("x", defaultScale.x, "y", defaultScale.y, "time", 0.38f, "easetype", iTween.EaseType.easeOutQuart);
        iTween.ScaleTo(this.gameObject, hash);
        hash = iTween.Hash("x", defaultLocalPosition.x, "y", defaultLocalPosition.y, "time", 0.38f, "easetype", iTween.EaseType.easeOutQuart, "islocal", true);
        iTween.MoveTo(this.gameObject, hash);
    }
}

/// <summary>
/// The target local position and uniform scale for one series.
/// </summary>
public class MapInfo
{
    public int x;
    public int y;
    public float scale;

    public MapInfo(int x, int y, float scale)
    {
        this.x = x;
        this.y = y;
        this.scale = scale;
    }
}
}
