/*
 * Keeps the equipment between the grant response and the confirm dialog. Open shows the stage
 * panel; AnimationEnd hides it and opens the confirm dialog with the stored equipment.
 */
using UnityEngine;

namespace Enchant
{
    public class EnchantDirectStage : MonoBehaviour
    {
        [SerializeField]
        private GameObject directStagePanel;
        [SerializeField]
        private EnchantConfirmDialog confirmDialog;

        private Equipment equipment;

        // Use this for initialization
        void Start()
        {

        }

        public void Open(Equipment equipment)
        {
            this.equipment = equipment;
            directStagePanel.SetActive(true);
          
        }
        public void Close()
        {
            directStagePanel.SetActive(false);
        }
        public void AnimationEnd()
        {
            Close();
            confirmDialog.Open(equipment);
        }
    }
}
