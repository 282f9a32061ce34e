/*
 * A shop list cell that shows one purchasable entry (icon, name, comma-grouped price and remaining
 * stock) and opens a status view for it only when a press is held for 0.3 seconds. One of the
 * SetInformation overloads must run before any pointer input, because it stores the goods whose id
 * the long press passes to ItemStatus. Pointer down sets a pressed flag and schedules a delayed
 * check. Pointer up before the delay clears the flag and cancels the check, so a short tap never
 * opens the status view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Buy
{
    public class BuyCellButton : MonoBehaviour,IPointerDownHandler, IPointerUpHandler
    {
        [Header("Inspector")]
        [SerializeField]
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
        private Text NameText;
        [SerializeField]
        private Text PriceText;
        [SerializeField]
        private Text StockText;

        [Header("Prefab")]
        [SerializeField]
        private ItemStatus itemStatus;

        /// <summary>
        /// Set by SetInformation; read by BuyScene's buy handler and by the long-press check.
        /// </summary>
        public Goods goods { get; private set; }
        /// <summary>
        /// True from pointer down until either pointer up or the delayed check runs; this is what
        /// tells a hold apart from a tap.
        /// </summary>
        private bool isPressed;

        void Start()
        {
            // Forces unit scale once the cell is live, whatever scale it was instantiated or
            // parented with.
            gameObject.transform.localScale = Vector3.one;
        }

        public void SetInformation(Weapon w)
        {
            goods = w;
            ItemImage.sprite = AssetBundleKeeper.GetIcon(w);
            NameText.text = w.name;
            // "{0:#,0}" groups thousands, e.g. 12500 shows as "12,500" and 0 shows as "0".
            PriceText.text = string.Format("{0:#,0}", w.price);
            // A stock of 0 means unlimited and shows ∞. Otherwise the remaining count is stock
            // minus buy_num, e.g. stock 5 with buy_num 3 shows 2, and buy_num above stock shows 0.
            if (w.stock == 0)
            {
                StockText.text = "在庫：∞";
            }
            else if (w.stock >= w.buy_num)
            {
                StockText.text = "在庫：" + (w.stock - w.buy_num);
            }
            else
            {
                StockText.text = "在庫：" + 0;
            }
            itemStatus.setStatusType(ItemStatus.ItemStatusType.MstWeapon);
        }
        public void SetInformation(Guard g)
        {
            goods = g;
            ItemImage.sprite = AssetBundleKeeper.GetIcon(g);
            NameText.text = g.name;
            PriceText.text = string.Format("{0:#,0}", g.price);
            if (g.stock == 0)
            {
                StockText.text = "在庫：∞";
            }
            else if (g.stock >= g.buy_num)
            {
                StockText.text = "在庫：" + (g.stock - g.buy_num);
            }
            else
            {
                StockText.text = "在庫：" + 0;
            }
            itemStatus.setStatusType(ItemStatus.ItemStatusType.MstGuard);
        }
        public void SetInformation(Accessory a)
        {
            goods = a;
            ItemImage.sprite = AssetBundleKeeper.GetIcon(a);
            NameText.text = a.name;
            PriceText.text = string.Format("{0:#,0}", a.price);
            if (a.stock == 0)
            {
                StockText.text = "在庫：∞";
            }
            else if (a.stock >= a.buy_num)
            {
                StockText.text = "在庫：" + (a.stock - a.buy_num);
            }
            else
            {
                StockText.text = "在庫：" + 0;
            }
            itemStatus.setStatusType(ItemStatus.ItemStatusType.MstAccessory);
        }
        /// <summary>
        /// Unlike the other overloads, this one leaves ItemImage's sprite unchanged.
        /// </summary>
        public void SetInformation(Item i)
        {
            goods = i;
            NameText.text = i.name;
            PriceText.text = string.Format("{0:#,0}", i.price);
            if (i.stock == 0)
            {
                StockText.text = "在庫：∞";
            }
            else if (i.stock >= i.buy_num)
            {
                StockText.text = "在庫：" + (i.stock - i.buy_num);
            }
            else
            {
                StockText.text = "在庫：" + 0;
            }
            itemStatus.setStatusType(ItemStatus.ItemStatusType.MstItem);
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
            // Schedules CheckButtonPress by name after 0.3 seconds; pointer up before then cancels
            // it.
            Invoke("CheckButtonPress", 0.3f);
        }
        private void CheckButtonPress()
        {
            if (isPressed)
            {
                // The flag is cleared before opening, so a later pointer up finds nothing to
                // cancel.
                isPressed = false;
                itemStatus.Open(goods.id);
            }
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            if (isPressed)
            {
                isPressed = false;
                // With no argument, CancelInvoke cancels every pending Invoke on this component;
                // in this class that is only the long-press check.
                CancelInvoke();
            }
        }

    }
}
