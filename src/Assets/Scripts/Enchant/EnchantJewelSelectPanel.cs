/*
 * Shows the enchant slots of one piece of equipment next to a list of owned jewels. Open stores
 * the caller's equipment panel and the equipment, then rebuilds both lists. Picking a jewel opens
 * the check dialog with that equipment and jewel. The back button closes this panel and reopens
 * the stored equipment panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using util;
using mst;

namespace Enchant
{
    public class EnchantJewelSelectPanel : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect ScrollView;

        [SerializeField]
        private StrengtheningSelectItemFrame strengtheningSelectItemFrame;

        [SerializeField]
        private EnchantParts[] enchantParts;

        [SerializeField]
        private EnchantCheckDialog enchantCheckDialog;

        [SerializeField, Header("Prefab")]
        private EnchantJewelCellButton JewelCellButton;

        //武器選択画面
        private StrengtheningSelectPanel equipmentSelectPanel;

        private Equipment equipment;

        // Use this for initialization
        void Start()
        {

        }

        public void OnClick_Button()
        {
            MonoSingleton<AudioManager>.instance.PlayYes();
            Close();

            equipmentSelectPanel.Open();
        }

        public void OnClick_JewelButton(Jewel jewel)
        {
            MonoSingleton<AudioManager>.instance.PlayYes();
            enchantCheckDialog.Open(this.equipment, jewel);
        }

        public void Open(StrengtheningSelectPanel equipmentSelectPanel = null, Equipment equipment = null)
        {
            // Unity's object truth test fails for null, so leaving out the argument keeps the
            // panel from an earlier call.
            if (equipmentSelectPanel)
            {
                this.equipmentSelectPanel = equipmentSelectPanel;
            }

            // A null equipment keeps the one from an earlier Open; CreateEnchantList reads it, so
            // the first Open must supply one.
            if (equipment != null)
            {
                this.equipment = equipment;
                strengtheningSelectItemFrame.SetInformation(equipment);
            }

            CreateEnchantList();
            CreateJewelList();

            this.gameObject.SetActive(true);
        }

        public void Close()
        {
            this.gameObject.SetActive(false);
        }

        private void CreateEnchantList()
        {
            // Slot i maps to enchantParts[i], so the parts array needs at least as many entries as
            // there are slots. An id of 0 hides the slot, and an id missing from the lookup leaves
            // the part visible with its previous text.
            int[] enchants = equipment.GetEnchants;
            Dictionary<int, mst_Enchant> enchantsById = GoodsDatabase.GetEnchants(enchants);
            for (int i = 0; i < enchants.Length; ++i)
            {
                int id = enchants[i];
                enchantParts[i].gameObject.SetActive(id > 0);
                if (id == 0)
                {
                    continue;
                }
                if (enchantsById.ContainsKey(id) == true)
                {
                    enchantParts[i].SetInformation(enchantsById[id]);
                }
            }
        }

        private void CreateJewelList()
        {
            // 前のリストを削除
            ExtensionTransform.DestroyChildren(ScrollView.content.transform);
            // One cell per jewel stack, each stack cast to Jewel before it is shown.
            List<Supply> list = SupplyDatabase.GetStacks(def.SupplyType.jewel);
            for (int i = 0; i < list.Count; ++i)
            {
                EnchantJewelCellButton cell = ExtensionTransform.InstantiateChild<EnchantJewelCellButton>(ScrollView.content.transform, JewelCellButton.gameObject);
                cell.SetInformation(list[i] as Jewel);
            }

        }
    }
}
