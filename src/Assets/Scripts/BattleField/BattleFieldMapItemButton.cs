/*
 * Cycles one portable-item slot through its purchase choices on each click and reports the chosen
 * price. The confirmation panel assigns master rows of the button's group with setPortables and
 * sets or restores the count with SetSelectCount. Every change recalculates price_silver or
 * price_gold and calls the panel's updatePriceText to refresh the totals.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace BattleField
{
    public class BattleFieldMapItemButton : MonoBehaviour
    {
        [SerializeField, Header("Inspector")] Sprite[] spriteSelected;
        [SerializeField] public int groupId;
        [SerializeField] Text priceText;
        [SerializeField] Text valueText;

        [SerializeField] BattleFieldMapCheckDungeonPanel checkDungeonPanel;

        Image buttonImage;
        /// <summary>
        /// 0 means nothing is chosen. With N rows, counts 1 to N pick a row paid in silver and
        /// counts N+1 to 2N pick the same rows paid in gold.
        /// </summary>
        int selectCount;
        public int price_silver;
        public int price_gold;
        /// <summary>
        /// Filled once by the confirmation panel; while it is empty the button ignores clicks and
        /// count changes.
        /// </summary>
        List<mst.mst_Portable> mstPortables = new List<mst.mst_Portable>();

        void Start()
        {
            var button = GetComponent<Button>();
            button.onClick.AddListener(OnClick_ItemSelect);
        }

        public bool isPortableSet()
        {
            return mstPortables.Count > 0;
        }

        public void setPortables(mst.mst_Portable data)
        {
            mstPortables.Add(data);
        }

        public void OnClick_ItemSelect()
        {
            //所有してないボタン
            if (mstPortables.Count == 0)
            {
                return;
            }

            util.MonoSingleton<AudioManager>.instance.PlaySelect();

            //クリックした回数をセットする
            SetSelectCount(selectCount + 1);
        }

        /// <summary>
        /// Worked cycle with two rows: 0 shows the plus sprite, 1 and 2 take the silver prices of
        /// rows 0 and 1, 3 and 4 take their gold prices, and 5 exceeds 2 × 2 and wraps to 0. Both
        /// prices are cleared first, so at most one of them is non-zero.
        /// </summary>
        public void SetSelectCount(int count)
        {
            //所有してないボタン
            if (mstPortables.Count == 0)
            {
                // An empty button keeps its old count and does not refresh the panel totals.
                return;
            }

            //今の表示数
            buttonImage = GetComponent<Image>();

            selectCount = count;

            //最大個数 ＊ 2 を超えたら初期化
            if (mstPortables.Count * 2 < selectCount)
            {
                selectCount = 0;
            }

            //料金を初期化しておく
            price_gold = 0;
            price_silver = 0;

            //最初の＋マークの表示
            if (selectCount == 0)
            {
                buttonImage.sprite = spriteSelected[0];
                priceText.text = string.Empty;
                valueText.text = string.Empty;
            }

            //銀貨表示
            else if (selectCount <= mstPortables.Count)
            {
                buttonImage.sprite = spriteSelected[1];

                //金額
                price_silver = mstPortables[selectCount - 1].price_adventure_point;

                //金額
                priceText.text = "<color=#" + ColorUtility.ToHtmlStringRGBA(def.GameSystem.GetCoinColor(def.CoinType.adventure_point)) + ">銀" + price_silver + "</color>";

                //個数 or 回数
                valueText.text = mstPortables[(selectCount - 1)].value + mstPortables[(selectCount - 1)].unit;
            }
            //金貨表示
            else
            {
                // For the gold range, count 3 with two rows gives index 3 - 2 - 1 = 0, the first
                // row again.
                buttonImage.sprite = spriteSelected[2];

                //金額
                price_gold = mstPortables[selectCount - mstPortables.Count - 1].price_rg;

                //金額
                priceText.text = "<color=#" + ColorUtility.ToHtmlStringRGBA(def.GameSystem.GetCoinColor(def.CoinType.rg)) + ">金" + price_gold + "</color>";

                //個数 or 回数
                valueText.text = mstPortables[(selectCount - mstPortables.Count - 1)].value + mstPortables[(selectCount - mstPortables.Count - 1)].unit;
            }

            checkDungeonPanel.updatePriceText();
        }

        public int GetSelectCount()
        {
            return selectCount;
        }
    }
}
