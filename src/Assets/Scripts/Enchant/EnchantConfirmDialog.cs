/*
 * Shows the enchant result. Open reloads the equipment from GoodsDatabase by id and goods type,
 * and lists the enchants the reloaded copy holds. The button closes this dialog and the jewel
 * panel, then reopens the equipment selection panel.
 */
using UnityEngine;

using UnityEngine.UI;

namespace Enchant
{
    public class EnchantConfirmDialog : MonoBehaviour
    {
        public StrengtheningSelectItemFrame strengtheningSelectItemFrame;
        public EnchantParts[] enchantParts;

        [Header("Panel")]
        [SerializeField]
        private StrengtheningSelectPanel strengtheningSelectPanel;
        [SerializeField]
        private EnchantJewelSelectPanel jewelSelectPanel;

        // Use this for initialization
        void Start()
        {

        }

        public void OnClick_Button()
        {
            util.MonoSingleton<AudioManager>.instance.PlayYes();
            Close();
            jewelSelectPanel.Close();
            strengtheningSelectPanel.Open();
        }

        public void Open(Equipment equipment)
        {
            gameObject.SetActive(true);

            // The slot list is built from the reloaded copy, while the frame is filled from the
            // equipment passed in.
            var updateEquipment = GoodsDatabase.GetEquipment(equipment.id,equipment.goodsType);

            strengtheningSelectItemFrame.SetInformation(equipment);
            CreateEnchantList(updateEquipment);
        }
        public void Close()
        {
            gameObject.SetActive(false);
        }

        private void CreateEnchantList(Equipment equipment)
        {
            int[] ids = equipment.GetEnchants;
            var enchantsById = GoodsDatabase.GetEnchants(ids);
            for (int i = 0; i < ids.Length; ++i)
            {
                int id = ids[i];
                // Same slot rule as the check dialog: ids at or below zero hide their part, and
                // positive ids missing from the lookup are left unset.
                enchantParts[i].gameObject.SetActive(id > 0);
                if (id == 0) continue;

                if (enchantsById.ContainsKey(id))
                {
                    enchantParts[i].SetInformation(enchantsById[id]);
                }
            }
        }
    }
}
