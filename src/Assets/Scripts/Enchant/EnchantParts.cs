/*
 * Displays one enchant slot by copying the given master enchant's name into its text field.
 */
using UnityEngine;
using UnityEngine.UI;
using util;

namespace Enchant
{
    public class EnchantParts : MonoBehaviour
    {
        public Text enchantName;

        // Use this for initialization
        void Start()
        {

        }

        public void SetInformation(mst.mst_Enchant enchant)
        {
            this.enchantName.text = enchant.name;
        }
    }
}
