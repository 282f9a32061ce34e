/*
 * One sellable entry in the sell list. SetInformation fills the icon, name, price and lock flag
 * from the goods, choosing a path by goods type. ChangeItemState toggles selection within the lock
 * and the scene's per-sale cap, and reports each change to SellScene so it can update its count
 * and total. Holding a press for 0.3 seconds opens the item status view instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using util;

namespace Sell
{
    public class SellCellButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField, Header("Inspector")]
        private Image ItemImage;

        [SerializeField]
        private Sprite[] IconWeaponSprite;

        [SerializeField]
        private Sprite[] IconHelmetSprite;

        [SerializeField]
        private Sprite[] IconGloveSprite;

        [SerializeField]
        private Sprite[] IconArmorSprite;

        [SerializeField]
        private Sprite[] IconLegSprite;

        [SerializeField]
        private Sprite[] IconFootSprite;

        [SerializeField]
        private Sprite[] IconAccessorySprite;

        [SerializeField]
        private Image selectFrame;

        [SerializeField]
        private Text itemNameText;

        [SerializeField]
        private Text itemMoneyText;

        [SerializeField]
        private Image lockImage;

        //アイテム画面作成
        [SerializeField, Header("Prefab")]
        private ItemStatus itemStatus;

        [SerializeField]
        private SellScene sellScene;

        /// <summary>
        /// Read by SellScene when it totals prices and gathers the goods to sell.
        /// </summary>
        public bool isSelected = false;

        public Goods goods;

        /// <summary>
        /// Set on pointer down and cleared on release or when the long press fires;
        /// CheckButtonPress acts only while it is still set.
        /// </summary>
        private bool isPressed;
        private bool isLock;

        // Use this for initialization
        void Start()
        {
        }

        public void ChangeItemState()
        {
            // Locked goods can never be selected, so they never reach the sale list.
            if (isLock == true)
            {
                return;
            }
            // The cap applies only when selecting: with maxSellCount 20 and 20 already selected, a
            // 21st shows the message, but deselecting still works.
            if (sellScene.SelectedCount >= sellScene.maxSellCount && !isSelected)
            {
                MonoSingleton<DialogManager>.instance.modalDialog.Message(
                    "一度に" + sellScene.maxSellCount + "個までしか" +
                    System.Environment.NewLine +
                    "売却できません"
                );
                return;
            }

            isSelected = !isSelected;
            selectFrame.gameObject.SetActive(isSelected);

            sellScene.OnClick_ChangeSelected(isSelected);
        }

        public void SetInformation(Goods g)
        {
            // 種別に応じたアイコンに変更
            this.goods = g;
            // The lock image starts hidden and only the equipment overloads can show it; those
            // overloads also read the goods field set just above.
            this.ItemImage.sprite = AssetBundleKeeper.GetIcon(g);
            lockImage.enabled = false;
            // Goods of any other type keep only the icon, and their name and price are left unset.
            switch (g.goodsType)
            {
                case def.GoodsType.Weapon:
                    SetInformation((Weapon)g);
                    break;
                case def.GoodsType.Guard:
                    SetInformation((Guard)g);
                    break;
                case def.GoodsType.Accessory:
                    SetInformation((Accessory)g);
                    break;
                case def.GoodsType.Item:
                    SetInformation((Item)g);
                    break;
            }
        }

        private void SetInformation(Weapon g)
        {
            // 表示パラメータ変更
            this.itemNameText.text = goods.name;
            this.itemMoneyText.text = this.goods.sale_price.ToCommaFormat();

            //ロック中はロック画像を表示する
            isLock = g.IsLock;
            if (g.IsLock == true)
            {
                lockImage.enabled = true;
            }
        }

        private void SetInformation(Guard g)
        {
            // 表示パラメータ変更
            this.itemNameText.text = goods.name;
            this.itemMoneyText.text = this.goods.sale_price.ToCommaFormat();

            //ロック中はロック画像を表示する
            isLock = g.IsLock;
            if (g.IsLock == true)
            {
                lockImage.enabled = true;
            }
        }

        private void SetInformation(Accessory g)
        {
            // 表示パラメータ変更
            this.itemNameText.text = goods.name;
            this.itemMoneyText.text = this.goods.sale_price.ToCommaFormat();

            //ロック中はロック画像を表示する
            isLock = g.IsLock;
            if (g.IsLock == true)
            {
                lockImage.enabled = true;
            }
        }

        private void SetInformation(Item g)
        {
            // An asset bundle id above 0 replaces the icon taken from GetIcon(g); otherwise that
            // icon stays.
            if (g.asset_bundle_id > 0)
            {
                this.ItemImage.sprite = AssetBundleKeeper.GetIcon(g.asset_bundle_id);
            }

            // 表示パラメータ変更
            this.itemNameText.text = goods.name + " × " + g.count;
            // Stacked items show the value of the whole stack: a sale_price of 120 with a count of
            // 5 shows 600.
            this.itemMoneyText.text = (this.goods.sale_price * g.count).ToCommaFormat();
        }

        public Goods GetGoods()
        {
            return goods;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
            // Runs CheckButtonPress after 0.3 seconds unless OnPointerUp cancels it first.
            Invoke("CheckButtonPress", 0.3f);
        }

        private void CheckButtonPress()
        {
            if (isPressed == true)
            {
                MonoSingleton<AudioManager>.instance.PlayYes();
                // Clearing the flag here makes the later release skip its cancel step.
                isPressed = false;
                //アイテムボタン長押しで、ステータス表示
                itemStatus.Open(goods.id);

            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (isPressed == true)
            {
                isPressed = false;
                // CancelInvoke with no arguments cancels every pending Invoke on this component,
                // and here the only one is the long-press check.
                CancelInvoke();
            }
        }
    }
}
