/*
 * Runs the world map view where the player picks a region. Start builds the list of released
 * region IDs and gives unconfigured buttons their IDs. It then shows the buttons, colours the
 * region areas by kouken progress and fills the total kouken display. Clicking the special region
 * opens the pass-dungeon list directly. Clicking any other region hides the buttons and asks the
 * dungeon panel to prepare that region while the map zooms in; CompleteZoomIn then opens that
 * panel with the stored ID and name. Open either returns to an already zoomed-in dungeon list or
 * zooms back out to this view.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BattleField
{
    public class BattleFieldMapNormalDungeonPanel : MonoBehaviour
    {
        /// <summary>
        /// Colour step for a region area: None is transparent, Active marks a released region below
        /// a quarter of its kouken, and each Clear value marks a further quarter reached.
        /// </summary>
        enum SeriesStatus
        {
            None,
            Active,
            Clear25,
            Clear50,
            Clear75,            
            Clear100,
        }
        /// <summary>
        /// Every colour except None uses alpha 128/255, so these areas tint the map at about half
        /// opacity.
        /// </summary>
        readonly System.Collections.Generic.Dictionary<SeriesStatus, Color> seriesStatusDict = new System.Collections.Generic.Dictionary<SeriesStatus, Color>()
        {
            {SeriesStatus.None,def.GameSystem.COLOR_TRANSPARENCY},
            {SeriesStatus.Active,new Color(0,125f/255f,1,128f/255f)},
            {SeriesStatus.Clear25,new Color(25f/255f,10f/255f,1,128f/255f)},
            {SeriesStatus.Clear50,new Color(121f/255f,0,1,128f/255f)},
            {SeriesStatus.Clear75,new Color(227f/255f,0,1,128f/255f)},
            {SeriesStatus.Clear100,new Color(1,0,0,128f/255f)},
        };

        [SerializeField, Header("Inspectors")] SubTitle subTitle;
        [SerializeField] BattleFieldMapDungeonPanel dungeonPanel;
        [SerializeField] BattleFieldMapSpecialDungeonSeriesPanel specialDungeonSeriesPanel;
        [SerializeField] BattleFieldNormalDungeonSeriesButton[] dungeonSeriesButtons;
        [SerializeField] GameObject lastDungeonButton;
        [SerializeField] BattleFieldMapZoom mapZoom;
        [SerializeField] Text koukenPoint;
        [SerializeField] Slider koukenGauge;
        [SerializeField] Image[] areas;

        /// <summary>
        /// 選択したシリーズのID
        /// </summary>
        int series_id;

        /// <summary>
        /// シリーズの名前
        /// </summary>
        string series_name;

        /// <summary>
        /// Series IDs that have released dungeons, built in Start; ShowDungeonSeriesButton reads
        /// it, so it must not run before Start.
        /// </summary>
        System.Collections.Generic.List<int> dungeonReleaseSeriesIdList;

        void OnEnable()
        {
            //画面表記
            subTitle.SetInformation("◆戦場選択　<size=24>地域を選択してください</size>");
        }

        void Start()
        {
            // 領域表示
            System.Collections.Generic.List<common.Dungeon> releaseSeries = DungeonDatabase.getDungeonReleaseNormalSeriesList();
            dungeonReleaseSeriesIdList = new System.Collections.Generic.List<int>();
            for (int i = 0; i < releaseSeries.Count; i++)
            {
                dungeonReleaseSeriesIdList.Add(releaseSeries[i].series_id);
            }

            // ラベル表示
            for (int i = 0; i < dungeonSeriesButtons.Length; i++)
            {
                var seriesButton = dungeonSeriesButtons[i];
                // シーンファイルが地域IDを入れていないボタンは地図の領域と同じ順
                if (seriesButton.series_id == 0 && i < def.GameSystem.DUNGEON_SERIES_IDS.Length)
                {
                    seriesButton.series_id = def.GameSystem.DUNGEON_SERIES_IDS[i];
                }
                // Series 2001 always gets false. Every other series gets true when it has no
                // released dungeon.
                if (seriesButton.series_id == 2001)
                {
                    // 特別な地域は表示しない
                    seriesButton.SetInformation(false);
                }
                else
                {
                    seriesButton.SetInformation(!dungeonReleaseSeriesIdList.Contains(seriesButton.series_id));
                }
            }

            //世界地図ボタンの表示
            ShowDungeonSeriesButton();

            //貢献関連表示を行う
            SetKouken();
        }

        /// <summary>
        /// 世界地図ボタンの全表示
        /// </summary>
        void ShowDungeonSeriesButton()
        {
            //最後の地域のみはじめから表示しておく
            //NOTE: もはや最後の地域ではない
            lastDungeonButton.SetActive(true);

            for (int i = 0; i < dungeonSeriesButtons.Length; i++)
            {
                //表示する
                GameObject button = dungeonSeriesButtons[i].gameObject;
                button.SetActive(true);

                //表示アニメーション
                iTween.Stop(button);
                // iTween.Stop above cancels any scale tween still running from an earlier call
                // before a new one starts; the delay grows by 0.03 s per button.
                Hashtable table = iTween.Hash("x", 0.01f, "y", 0.01f, "delay", 0.03f * i, "time", 0.36f, "easetype", iTween.EaseType.spring);
                iTween.ScaleFrom(button, table);
            }

            //領域表示
            for (int i = 0; i < def.GameSystem.DUNGEON_SERIES_IDS.Length; i++)
            {
                //領域リリース
                SeriesStatus status = SeriesStatus.None;

                // リリース済みでない領域はスキップ
                if (!dungeonReleaseSeriesIdList.Contains(def.GameSystem.DUNGEON_SERIES_IDS[i]))
                {
                    // An unreleased region leaves its area untouched, so an area hidden by
                    // HideDungeonSeriesButton stays hidden.
                    continue;
                }

                //領域の説明：現在クエストを進めている領域
                status = SeriesStatus.Active;

                //交戦意欲をもとに色変更
                float koukenPercent = util.MonoSingleton<GameManager>.instance.koukenPointBase.GetSeriesPercent(def.GameSystem.DUNGEON_SERIES_IDS[i]);
                // areas is indexed alongside DUNGEON_SERIES_IDS, so it needs at least that many
                // entries. Thresholds are checked from the top: exactly 1 gives Clear100, 0.8
                // gives Clear75, 0.5 gives Clear50, 0.3 gives Clear25 and 0.1 stays Active.
                if (koukenPercent == 1)
                {
                    status = SeriesStatus.Clear100;
                }
                else if (koukenPercent >= (3f / 4f))
                {
                    status = SeriesStatus.Clear75;
                }
                else if (koukenPercent >= (2f / 4f))
                {
                    status = SeriesStatus.Clear50;
                }
                else if (koukenPercent >= (1f / 4f))
                {
                    status = SeriesStatus.Clear25;
                }

                //領域有効：領域を有効化する
                areas[i].gameObject.SetActive(true);

                //領域色変更
                areas[i].color = seriesStatusDict[status];
            }
        }

        /// <summary>
        /// 世界地図ボタンの全非表示
        /// </summary>
        public void HideDungeonSeriesButton()
        {
            // Hides every button and every area; ShowDungeonSeriesButton enables them again when
            // the view reopens.
            lastDungeonButton.SetActive(false);
            for (int i = 0; i < dungeonSeriesButtons.Length; i++)
            {
                dungeonSeriesButtons[i].gameObject.SetActive(false);
            }

            //領域全非表示
            for (int i = 0; i < def.GameSystem.DUNGEON_SERIES_IDS.Length; i++)
            {
                areas[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the overall kouken points and the total percent on the gauge; this is only called
        /// from Start.
        /// </summary>
        void SetKouken()
        {
            koukenPoint.text = util.MonoSingleton<GameManager>.instance.koukenPointBase.KoukenPoint + " ポイント";
            koukenGauge.value = util.MonoSingleton<GameManager>.instance.koukenPointBase.TotalPercent;
        }

        public void OnClick_NormalDungeonButton(BattleFieldNormalDungeonSeriesButton btn)
        {
            util.MonoSingleton<AudioManager>.instance.PlayYes();

            //世界ID、世界名の格納
            this.series_id = btn.series_id;
            this.series_name = btn.series_name;

            if (PlayerPrefsHelper.BeginnerHintProgress == 2 && BeginnerHint.subProgress == 3)
            {
                // Beginner hint sub-step 3 becomes 4, which lets the dungeon list show its arrow
                // on the first flag.
                BeginnerHint.subProgress = 4;
            }

            //特別戦場か
            if (series_id == 2001)
            {
                //直接リストへ移動
                mapZoom.gameObject.SetActive(false);
                // The special region skips the zoom and goes straight to the pass-dungeon list
                // with the map hidden.
                specialDungeonSeriesPanel.Open();
            }

            //通常戦場の場合
            else
            {
                //リストの予約とズームインを開始する
                dungeonPanel.OpenReserve(series_id);
                // OpenReserve clears the list and sets the region map; the flags are built only
                // when CompleteZoomIn runs after the zoom.
                HideDungeonSeriesButton();
            }
            //通常パネルを閉じる
            Close();
        }

        /// <summary>
        /// ズーム開始アニメーション終了後に呼ぶメソッド
        /// </summary>
        public void CompleteZoomIn()
        {
            // Uses the ID and name stored by the most recent region click.
            dungeonPanel.Open(this.series_id, this.series_name);
        }
        /// <summary>
        /// With isReturn false and the map still zoomed in, the dungeon list is reopened as it was.
        /// Otherwise the region buttons and areas are shown again and the map zooms out.
        /// </summary>
        public void Open(bool isReturn = false)
        {
            //クエストリストが表示されている場合はクエストリストを表示する
            if (this.mapZoom.isZoomIn && !isReturn)
            {
                // クエストリスト
                dungeonPanel.Open();
                return;
            }

            //戦場アイコンの表示
            ShowDungeonSeriesButton();

            //地図の縮小
            mapZoom.ZoomOut();

            //表示
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
