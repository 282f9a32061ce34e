/*
 * Shows one jewel stack's name and count. When clicked, it plays the confirm sound and passes the
 * stored jewel to the owning jewel select panel.
 */
using UnityEngine;
using UnityEngine.UI;
using util;
using mst;

namespace Enchant
{
    public class EnchantJewelCellButton : MonoBehaviour
    {
        [SerializeField]
        private Text JewelName;

        [SerializeField]
        private Text JewelNumber;

        [SerializeField]
        private EnchantJewelSelectPanel enchantJewelSelectPanel;

        private Jewel jewel;

        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Must run before any click, because OnClick_Button passes on the jewel kept here.
        /// </summary>
        public void SetInformation(Jewel jewel)
        {
            this.jewel = jewel;

            JewelName.text = jewel.name;

            JewelNumber.text = jewel.count.ToString();
        }

        public void OnClick_Button()
        {
            MonoSingleton<AudioManager>.instance.PlayYes();
            enchantJewelSelectPanel.OnClick_JewelButton(this.jewel);
        }
    }
}
