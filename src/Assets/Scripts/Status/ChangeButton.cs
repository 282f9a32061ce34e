/*
 * Drives one entry in an owned-equipment list. SetInformation fills in the name, sort value, lock
 * mark and icon from a weapon, guard or accessory, and records its shop id, name, rarity and the
 * change mode. The three overloads differ only in the source type and in the status type they pass
 * to itemStatus. Holding the pointer down for 0.3 seconds opens the item status window for the
 * stored id, and releasing earlier cancels it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using common;
using local;

namespace Status
{
    public class ChangeButton : MonoBehaviour
    , IPointerDownHandler
    , IPointerUpHandler
    {
        /// <summary>
        /// Taken from shop_id. Only ids above zero open the status window.
        /// </summary>
        public long itemId { get; private set; }
        public string itemName { get; private set; }
        public int rarity { get; set; }

        private bool isPressed = false;
        /// <summary>
        /// Holds the change mode passed in with the item. This class stores it but does not read
        /// it.
        /// </summary>
        public StatusScene.enumChange mEc;

        [SerializeField]
        private Text NameText;
        [SerializeField]
        private Text sortParamText;
        [SerializeField]
        private Image ItemImage;
        [SerializeField]
        private Image ImageLock;

        [HeaderAttribute("Prefab")]
        //ステータス
        [SerializeField]
        private ItemStatus itemStatus;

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

        // Use this for initialization
        void Start()
        {
            // Resets the scale so the entry shows at 1:1 under whatever parent it was placed in.
            transform.localScale = Vector3.one;
        }

        // 所持Weaponリストに入れるWeaponの情報をセット
        public void SetInformation(Weapon w, StatusScene.enumChange ec, string sortParam)
        {
            mEc = ec;
            this.NameText.text = w.name;
            this.sortParamText.text = sortParam;

            itemId = w.shop_id;
            itemName = w.name;
            rarity = w.rare;

            // Tells the shared status window which kind of owned item the later Open(itemId)
            // refers to.
            this.itemStatus.setStatusType(ItemStatus.ItemStatusType.TrnWeapon);

            ImageLock.gameObject.SetActive(w.IsLock);

            // Rarity 0 shows no icon and hides the sort value, leaving only the name. Any other
            // rarity loads the icon from AssetBundleKeeper.
            if (w.rare == 0)
            {
                ItemImage.enabled = false;
                sortParamText.gameObject.SetActive(false);
            }
            else
            {
                ItemImage.sprite = AssetBundleKeeper.GetIcon(w);
            }
        }

        // 所持Guardリストに入れるGuardの情報をセット
        public void SetInformation(Guard g, StatusScene.enumChange ec, string sortParam)
        {
            mEc = ec;
            this.NameText.text = g.name;
            this.sortParamText.text = sortParam;

            itemId = g.shop_id;
            itemName = g.name;
            rarity = g.rare;

            this.itemStatus.setStatusType(ItemStatus.ItemStatusType.TrnGuard);
            ImageLock.gameObject.SetActive(g.IsLock);

            if (g.rare == 0)
            {
                ItemImage.enabled = false;
                sortParamText.gameObject.SetActive(false);
            }
            else
            {
                ItemImage.sprite = AssetBundleKeeper.GetIcon(g);
            }
        }

        // 所持Accessoryリストに入れるAccessoryの情報をセット
        public void SetInformation(Accessory a, StatusScene.enumChange ec, string sortParam)
        {
            mEc = ec;
            this.NameText.text = a.name;
            this.sortParamText.text = sortParam;

            itemId = a.shop_id;
            itemName = a.name;
            rarity = a.rare;

            this.itemStatus.setStatusType(ItemStatus.ItemStatusType.TrnAccessory);

            ImageLock.gameObject.SetActive(a.IsLock);

            if (a.rare == 0)
            {
                ItemImage.enabled = false;
                sortParamText.gameObject.SetActive(false);
            }
            else
            {
                ItemImage.sprite = AssetBundleKeeper.GetIcon(a);
            }
        }

        // ◆ボタン押下時にアイテムの説明ウィンドウを開く
        // ボタンを押している間フレームが再描画され遅くなるので終了させる
        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
            // CheckButtonPress runs 0.3 seconds later and opens the window only if the press is
            // still held, which turns this into a long-press.
            Invoke("CheckButtonPress", 0.3f);
        }

        private void CheckButtonPress()
        {
            if (isPressed)
            {
                // isPressed is cleared before opening, so the following pointer-up skips
                // CancelInvoke for a call that has already run.
                isPressed = false;
                if (itemId > 0)
                {
                    itemStatus.Open(itemId);
                }
            }
        }

        // ◆ボタンを離したときに処理をキャンセル
        public void OnPointerUp(PointerEventData eventData)
        {
            if (isPressed)
            {
                isPressed = false;
                // CancelInvoke drops every pending Invoke on this component. Here that is only the
                // CheckButtonPress call.
                CancelInvoke();
            }
        }
    }
}
