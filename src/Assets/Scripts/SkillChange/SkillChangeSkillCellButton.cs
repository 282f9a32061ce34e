/*
 * Drives one skill slot cell in the skill change flow. SetInformation, called by the skill select
 * panel, sets up the cell according to the scene's shared status. In None it shows learn, mix and
 * delete actions for the base character; otherwise the cell becomes a pickable material skill. The
 * click handlers write the chosen ids and the next status into SkillChangeScene. They then close
 * the skill select panel and open either the material character panel or the confirm panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SkillChange
{
    public class SkillChangeSkillCellButton : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] imageSkillRank;

        [SerializeField]
        private Image image;

        [SerializeField]
        private Button button;

        [SerializeField]
        private Image skillRankIcon;

        [SerializeField]
        private Text skillName;

        [SerializeField]
        private Text skillDescription;

        [SerializeField]
        private Button skillLearnButton;

        [SerializeField]
        private Button skillMixButton;

        [SerializeField]
        private Button skillDeleteButton;

        [SerializeField]
        private GameObject sceneScript;

        [SerializeField]
        private GameObject skillSelectPanel;

        [SerializeField]
        private GameObject materialCharacterPanel;

        [SerializeField]
        private SkillChangeConfirmPanel skillChangeConfirmPanel;

        /// <summary>
        /// Skill held in this slot; 0 means an empty or filtered-out slot, and OnClick_ButtonAdd
        /// uses that to choose SelectAdd over SelectMix.
        /// </summary>
        private int skillId;
        /// <summary>
        /// Skill this slot turns into when used for mixing or as a material; 0 when there is none.
        /// OnClick_Button passes it on to the scene.
        /// </summary>
        private int resultSkillId;

        void Start()
        {
        }

        /// <summary>
        /// Makes the cell body ignore taps: the image stops catching raycasts and the Button
        /// component is disabled, while the separate learn, mix and delete buttons keep working.
        /// </summary>
        public void DestroyButton()
        {
            image.raycastTarget = false;
            button.enabled = false;
        }

        public void SetInformation(int id, int rank, int kind, string title, string description, int resultId = 0)
        {
            SkillChangeScene skillChangeScene = sceneScript.GetComponent<SkillChangeScene>();
            skillId = id;
            resultSkillId = resultId;

            // In None status the cell is one of the base character's own slots. The body is not
            // tappable, and learn is interactable only on a slot still showing the placeholder
            // title the select panel gives empty slots. Exactly one of learn (result id 0) or mix
            // (result id above 0) is shown.
            if (skillChangeScene.status == SkillChangeScene.Status.None)
            {
                DestroyButton();
                skillLearnButton.interactable = title == "なし";
                skillLearnButton.gameObject.SetActive(resultId == 0);
                skillMixButton.gameObject.SetActive(resultId > 0);
            }
            else if (id == 0)
            {
                // Outside None, an id of 0 means the select panel's filters blanked this slot, so
                // the whole cell is hidden and nothing else is filled.
                gameObject.SetActive(false);
                return;
            }

            if (kind > 0)
            {
                // Rank is 1-based: rank 1 uses imageSkillRank[0]. Only skills with kind above 0
                // get a rank icon, and only those offer delete in None status.
                skillRankIcon.sprite = imageSkillRank[rank - 1];
                skillRankIcon.gameObject.SetActive(true);

                if (skillChangeScene.status == SkillChangeScene.Status.None)
                {
                    skillDeleteButton.gameObject.SetActive(true);
                }
            }

            skillName.text = title;
            skillDescription.text = description;
        }

        public void OnClick_ButtonAdd()
        {
            //押下処理
            util.MonoSingleton<AudioManager>.instance.PlayYes();

            //取得可能なスキルの選択処理を行う
            SkillChangeScene skillChangeScene = sceneScript.GetComponent<SkillChangeScene>();
            skillChangeScene.SelectBaseSkillId(skillId);
            // An empty slot (id 0) means learning a new skill and a filled slot means mixing into
            // it. The skill select panel reads this status when it is opened again to pick the
            // character and the filter.
            if (skillId == 0)
            {
                skillChangeScene.status = SkillChangeScene.Status.SelectAdd;
            }
            else
            {
                skillChangeScene.status = SkillChangeScene.Status.SelectMix;
            }

            // The skill select panel is closed before the material character panel opens, so only
            // one of them is active.
            SkillChangeSkillSelectPanel script = skillSelectPanel.GetComponent<SkillChangeSkillSelectPanel>();
            script.Close();

            SkillChangeMaterialCharacterSelectPanel materialPanel = materialCharacterPanel.GetComponent<SkillChangeMaterialCharacterSelectPanel>();
            materialPanel.Open();
        }

        public void OnClick_ButtonDelete()
        {
            //押下処理
            util.MonoSingleton<AudioManager>.instance.PlayYes();

            //削除するスキルの選択処理を行う
            SkillChangeScene skillChangeScene = sceneScript.GetComponent<SkillChangeScene>();
            skillChangeScene.SelectBaseSkillId(skillId);
            // Delete goes through the same material character step; only the status differs.
            skillChangeScene.status = SkillChangeScene.Status.SelectDelete;

            SkillChangeSkillSelectPanel script = skillSelectPanel.GetComponent<SkillChangeSkillSelectPanel>();
            script.Close();

            SkillChangeMaterialCharacterSelectPanel materialPanel = materialCharacterPanel.GetComponent<SkillChangeMaterialCharacterSelectPanel>();
            materialPanel.Open();
        }

        public void OnClick_Button()
        {
            SkillChangeScene skillChangeScene = sceneScript.GetComponent<SkillChangeScene>();
            // Cells for the base character in None status are not pickable, matching DestroyButton
            // disabling the body.
            if (skillChangeScene.status == SkillChangeScene.Status.None)
            {
                return;
            }

            //押下処理
            util.MonoSingleton<AudioManager>.instance.PlayYes();

            //素材を覚えさせるスキル以外押下する事はできない
            skillChangeScene.SelectMaterialSkillId(skillId);
            // Records both the material skill and what it becomes, so the confirm panel opened
            // next has both ids in the scene.
            skillChangeScene.SelectResultSkillId(resultSkillId);

            SkillChangeSkillSelectPanel script = skillSelectPanel.GetComponent<SkillChangeSkillSelectPanel>();
            script.Close();

            skillChangeConfirmPanel.Open();
        }
    }
}
