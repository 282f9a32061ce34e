/*
 * Builds the enchant item selection panel. On start it records every child of the select frame as
 * a tab and fills the scroll view with cell buttons. ChangeTab brings one recorded tab to the
 * front, and Open and Close only switch the panel on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Enchant
{
    public class EnchantItemSelectPanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject SelectFrame;

        [SerializeField]
        private ScrollRect ScrollView;

        [SerializeField, Header("Prefab")]
        private EnchantCellButton CellButtonPrefab;

        private List<GameObject> selectTabs = new List<GameObject>();

        // Use this for initialization
        void Start()
        {
            for(int i = 0; i < SelectFrame.transform.childCount; ++i)
            {
                selectTabs.Add(SelectFrame.transform.GetChild(i).gameObject);
            }
            CreateItemList();
        }

        public void CreateItemList()
        {
            // Adds ten new cells on each call and does not clear the cells already there.
            for (int i=0; i < 10; ++i)
            {
                EnchantCellButton cell = Instantiate(CellButtonPrefab);
                cell.transform.SetParent(ScrollView.content.transform,false);
            }
        }

        public void ChangeTab(int index)
        {
            if (selectTabs.Count <= index)
            {
                return;
            }
            // Making the tab the last sibling draws it over the other tabs; an index at or beyond
            // the tab count is ignored.
            selectTabs[index].transform.SetSiblingIndex(SelectFrame.transform.childCount - 1);
        }

        public void Open()
        {
            this.gameObject.SetActive(true);
        }

        public void Close()
        {
            this.gameObject.SetActive(false);
        }
    }
}
