/*
 * Holds the tab bar that switches between the normal map and the pass-dungeon list. Start creates
 * one tab per name and hooks a pointer-down trigger on each tab to SelectTab, which opens one set
 * of panels and closes the other.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BattleField
{
    public class BattleFieldMapDungeonSeriesPanel : MonoBehaviour
    {
        [SerializeField, Header("Panel")] BattleFieldMapNormalDungeonPanel normalDungeonPanel;
        [SerializeField] BattleFieldMapDungeonPanel dungeonPanel;
        [SerializeField] BattleFieldMapZoom mapZoom;
        [SerializeField] BattleFieldMapSpecialDungeonSeriesPanel specialDungeonPanel;
        [SerializeField] BattleFieldMapSpecialDungeonInfoPanel specialDungeonInfoPanel;
        [SerializeField] GameObject tabLayout;
        [SerializeField] TabToggle tabToggle;

        /// <summary>
        /// Order matters: index 0 selects the normal map and any other index selects the
        /// pass-dungeon list.
        /// </summary>
        string[] tabNames = new string[] { "通常戦場", "手形戦場" };

        void Start()
        {
            for (int i = 0; i < tabNames.Length; i++)
            {
                TabToggle tab = Instantiate<TabToggle>(tabToggle);
                tab.name = tabToggle.name + i;
                tab.SetInformation(i, tabNames[i]);
                tab.transform.SetParent(tabLayout.transform, false);

                //タグにイベントを追加して処理をさせる
                EventTrigger eventTrigger = tab.GetComponent<EventTrigger>();
                EventTrigger.Entry pointDown = new EventTrigger.Entry();
                pointDown.eventID = EventTriggerType.PointerDown;
                pointDown.callback.AddListener((eventData) =>
                {
                    SelectTab(eventData);
                });

                //登録する
                eventTrigger.triggers.Add(pointDown);
            }
        }

        void SelectTab(BaseEventData eventData)
        {
            util.MonoSingleton<AudioManager>.instance.PlaySelect();

            // The tab is found from the event's selected object, so the index given in Start
            // decides which branch runs.
            TabToggle tabToggle = eventData.selectedObject.GetComponent<TabToggle>();
            if (tabToggle.index == 0)
            {
                specialDungeonPanel.Close();
                specialDungeonInfoPanel.Close();
                mapZoom.gameObject.SetActive(true);
                normalDungeonPanel.Open();
            }
            else
            {
                normalDungeonPanel.Close();
                // Both the region view and any open dungeon list are closed before the special
                // list is shown, and the map is hidden.
                dungeonPanel.Close();

                specialDungeonPanel.Open();
                mapZoom.gameObject.SetActive(false);
            }
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
