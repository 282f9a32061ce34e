/*
 * Plays the confirm sound, closes the item select panel and opens the jewel select panel with null
 * for both Open arguments.
 */
using UnityEngine;

namespace Enchant
{
    public class EnchantCellButton : MonoBehaviour
    {
        [Header("Panel")]
        [SerializeField]
        private EnchantItemSelectPanel ItemSelectPanel;
        [SerializeField]
        private EnchantJewelSelectPanel JewelSelectPanel;

        // Use this for initialization
        void Start()
        {

        }

        public void OnClick_Button()
        {
            util.MonoSingleton<AudioManager>.instance.PlayYes();
            ItemSelectPanel.Close();
            JewelSelectPanel.Open(null, null);
        }
    }
}
