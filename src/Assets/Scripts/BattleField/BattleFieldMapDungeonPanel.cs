/*
 * Shows the dungeons of one region as flags on the map. The normal region panel first calls
 * OpenReserve, which clears old flags and sets the region map while the zoom runs. After the zoom
 * it calls Open(series_id, series_name), which builds and animates the flags. A flag click closes
 * this panel and opens the confirmation panel with this GameObject as the return target, and the
 * return button goes back to the region view. These clicks also move the beginner hint sub-step
 * between 3, 4 and 5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattleField
{
    public class BattleFieldMapDungeonPanel : MonoBehaviour
    {
        [Header("Inspector")]
        [SerializeField] SubTitle subTitle;
        [SerializeField] Transform mapTransform;
        [SerializeField] BattleFieldMap battleFieldMap;
        [SerializeField] BattleFieldMapZoom mapZoom;
        [SerializeField] GameObject returnButton;

        /// <summary>
        /// 戦場フラグ
        /// </summary>
        [Header("Prefab")]
        [SerializeField] BattleFieldMapDungeonFlag dungeonFlag;

        [Header("Panel"), SerializeField] BattleFieldMapNormalDungeonPanel dungeonSeriesPanel;
        [SerializeField] BattleFieldMapCheckDungeonPanel checkdungeonPanel;
        
        /// <summary>
        /// Flags currently on the map, in dungeon order. The list is cleared together with the
        /// map's children so that no destroyed flag stays in it.
        /// </summary>
        List<BattleFieldMapDungeonFlag> dungeonFlags = new List<BattleFieldMapDungeonFlag>();

        void OnEnable()
        {
            //画面表記
            subTitle.SetInformation("◆戦場選択　<size=24>戦場を選択してください</size>");

            //戦場Map表示
            mapZoom.gameObject.SetActive(true);
        }

        public void OpenReserve(int series_id)
        {
            gameObject.SetActive(true);
            // The return button stays hidden during the zoom; Open(series_id, series_name) shows
            // it once the flags exist.
            returnButton.SetActive(false);

            //戦場フラグをクリアする
            mapTransform.DestroyChildren();
            dungeonFlags.Clear();

            //地図のセット
            battleFieldMap.SetInformation(series_id);
        }

        public void Open(int series_id, string series_name)
        {
            //表示する
            gameObject.SetActive(true);
            returnButton.SetActive(true);

            //戦場フラグ作成
            CreateDungeon(series_id);
        }

        /// <summary>
        /// Shows the panel again with the flags already built;
        /// BattleFieldMapNormalDungeonPanel.Open uses this when the map is still zoomed in.
        /// </summary>
        public void Open()
        {
            //表示する
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        void CreateDungeon(int seriesId)
        {
            //戦場フラグをクリアする
            mapTransform.DestroyChildren();
            dungeonFlags.Clear();

            //戦場フラグを生成する
            List<int> releaseDungeonIds = DungeonDatabase.getDungeonReleaseIdList();
            List<common.Dungeon> dungeons = DungeonDatabase.GetDungeons(seriesId);
            for (int i = 0; i < dungeons.Count; i++)                
            {
                BattleFieldMapDungeonFlag flag = Instantiate(dungeonFlag);
                flag.name += dungeons[i].id;
                flag.transform.SetParent(mapTransform, false);

                flag.transform.localPosition = new Vector3(dungeons[i].pos_x, dungeons[i].pos_y, 0);
                // A dungeon missing from the release list is created locked. Positions come
                // straight from the master pos_x and pos_y in the map's local space.
                flag.SetInformation(dungeons[i], !releaseDungeonIds.Contains(dungeons[i].id));
                dungeonFlags.Add(flag);
            }

            //戦場フラグの表示
            ShowDungeonSeriesButton();
        }

        /// <summary>
        /// 戦場フラグの全表示
        /// </summary>
        void ShowDungeonSeriesButton()
        {
            for (int i = 0; i < dungeonFlags.Count; i++)
            {
                //表示する
                dungeonFlags[i].gameObject.SetActive(true);

                //表示アニメーション
                Hashtable table = iTween.Hash("x", 0.01f, "y", 0.01f, "delay", 0.03f * i, "time", 0.36f, "easetype", iTween.EaseType.spring);
                iTween.ScaleFrom(dungeonFlags[i].gameObject, table);
            }

            //はじめての特別処理
            if (PlayerPrefsHelper.BeginnerHintProgress == 2 && BeginnerHint.subProgress == 4)
            {
                // The beginner arrow marks the first flag, so this step expects the region to have
                // at least one dungeon.
                dungeonFlags[0].SetAllow(true);
            }
        }

        /// <summary>
        /// 戦場ボタンの全非表示
        /// </summary>
        public void HideDungeonSeriesButton()
        {
            for (int i = 0; i < dungeonFlags.Count; i++)
            {
                dungeonFlags[i].gameObject.SetActive(false);
            }
        }

        public void OnClick_DungeonButton(BattleFieldMapDungeonFlag btn)
        {
            util.MonoSingleton<AudioManager>.instance.PlayYes();

            if (PlayerPrefsHelper.BeginnerHintProgress == 2 && BeginnerHint.subProgress == 4)
            {
                // Advances the beginner hint from sub-step 4 to 5, the step at which the
                // confirmation panel shows its arrow for dungeon 1001.
                BeginnerHint.subProgress = 5;
            }

            //パネルの非表示
            Close();
            mapZoom.gameObject.SetActive(false);

            // Passing this GameObject lets the confirmation panel's return button reactivate this
            // list.
            checkdungeonPanel.Open(btn.dungeon_id, gameObject);
        }

        public void OnClick_ReturnButton()
        {
            util.MonoSingleton<AudioManager>.instance.PlayReturn();

            if (PlayerPrefsHelper.BeginnerHintProgress == 2 && BeginnerHint.subProgress == 4)
            {
                // Steps the beginner hint back to 3, undoing the advance made on the region click,
                // and hides the arrow on the first flag.
                BeginnerHint.subProgress = 3;
                dungeonFlags[0].SetAllow(false);
            }
            Close();
            // isReturn true makes the region panel zoom out and show its buttons instead of
            // reopening this list.
            dungeonSeriesPanel.Open(true);
        }
    }
}
