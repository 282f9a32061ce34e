/*
 * Fills the skill select panel with one cell per skill slot each time the panel is activated.
 * SkillChangeScene.status decides which character is shown and how its skills are filtered. Other
 * statuses show the base character as is. SelectAdd and SelectMix show the material character,
 * blanking skills the base already has or skills missing from the composite table. Each cell is
 * configured through SkillChangeSkillCellButton.SetInformation, which hides blanked slots outside
 * None. The return button steps back to the material or the character select panel, again by
 * status.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace SkillChange
{
    public class SkillChangeSkillSelectPanel : MonoBehaviour
    {
        /// <summary>
        /// Subtitles by status: index 0 for the default case, 1 for SelectAdd and 2 for SelectMix,
        /// so at least three entries are needed.
        /// </summary>
        [SerializeField]
        private string[] subTitleStrings;

        [SerializeField]
        private SubTitle subTitle;

        [SerializeField]
        private GameObject sceneScript;

        [SerializeField]
        private GameObject characterSelectPanel;

        [SerializeField]
        private GameObject materialSelectPanel;

        [SerializeField]
        private Image charaFace;

        [SerializeField]
        private Text charaName;

        [SerializeField]
        private ScrollRect scrollView;

        [SerializeField]
        private GameObject skillCellButton;

        /// <summary>
        /// Runs on every activation, so Open alone rebuilds the list from the status and ids
        /// currently held in SkillChangeScene.
        /// </summary>
        void OnEnable()
        {
            SkillChangeScene script = sceneScript.GetComponent<SkillChangeScene>();
            long characterId = 0;
            // Skill ids the base character already has; in SelectAdd, a material skill found here
            // is blanked so it cannot be learned a second time.
            List<int> hasSkillIds = new List<int>();
            // Material skill ids allowed for mixing; a non-empty list switches on the mix filter
            // in the cell loop.
            List<int> hasBaseSkillIds = new List<int>();
            List<mst.mst_CompositeSkill> compositeSkills = null;
            switch (script.status)
            {
                case SkillChangeScene.Status.SelectAdd:
                    subTitle.SetInformation(subTitleStrings[1]);
                    characterId = script.materialCharacterId;
                    {
                        // Collects all ten skill fields of the base character, empty ones
                        // included.
                        trn.trn_PlayerUnit baseCharacter = CharacterDatabase.GetPlayerUnitData(script.baseCharacterId);
                        hasSkillIds.Add(baseCharacter.skill_1);
                        hasSkillIds.Add(baseCharacter.skill_2);
                        hasSkillIds.Add(baseCharacter.skill_3);
                        hasSkillIds.Add(baseCharacter.skill_4);
                        hasSkillIds.Add(baseCharacter.skill_5);
                        hasSkillIds.Add(baseCharacter.skill_6);
                        hasSkillIds.Add(baseCharacter.skill_7);
                        hasSkillIds.Add(baseCharacter.skill_8);
                        hasSkillIds.Add(baseCharacter.skill_9);
                        hasSkillIds.Add(baseCharacter.skill_10);
                    }
                    break;
                case SkillChangeScene.Status.SelectMix:
                    subTitle.SetInformation(subTitleStrings[2]);
                    characterId = script.materialCharacterId;
                    compositeSkills = TempleDatabase.GetCompositeSkillList(script.baseSkillId);
                    // The -1 entry keeps the list non-empty even when the base skill has no
                    // composite entries, so the mix filter still runs and blanks every slot. With
                    // composites for materials 5 and 8, only slots holding 5 or 8 survive.
                    hasBaseSkillIds.Add(-1);
                    foreach (var skill in compositeSkills)
                    {
                        hasBaseSkillIds.Add(skill.material_skill_id);
                    }

                    break;
                default:
                    subTitle.SetInformation(subTitleStrings[0]);
                    // None, SelectDelete and any other status show the base character's own slots.
                    characterId = script.baseCharacterId;
                    break;
            }

            common.Character character = CharacterDatabase.GetCharacterData(characterId);
            charaFace.sprite = AssetBundleKeeper.GetCharaIcon(character);
            charaName.text = character.name + " Lv." + character.level;

            //ParentScrollViewに登録されている子要素を全て削除する
            scrollView.content.DestroyChildren();

            //最大の習得スキル数を取得
            DataRow data = CharacterDatabase.GetStatus(characterId);
            // The slot limit is read from the status row as text and parsed with int.Parse, which
            // throws on text that is not a number.
            int skillMaxNumber = int.Parse(data["skill_count_max"].ToString());
            trn.trn_PlayerUnit chara = CharacterDatabase.GetPlayerUnitData(characterId);
            int[] allSkillIds = 
            {
                chara.skill_1,
                chara.skill_2,
                chara.skill_3,
                chara.skill_4,
                chara.skill_5,
                chara.skill_6,
                chara.skill_7,
                chara.skill_8,
                chara.skill_9,
                chara.skill_10
            };
            common.ClassSkill[] classSkills = CharacterDatabase.GetClassSkills(characterId);

            //最大スキル取得数を越えた場合は強制的に最大値を主席で取得数に当てがう
            int skillCount = 0;
            // Caps the slot count at the ten skill fields: a maximum of 12 yields 10 cells, and a
            // maximum of 4 yields cells for skill_1 to skill_4 only.
            if (skillMaxNumber > allSkillIds.Length)
            {
                skillMaxNumber = allSkillIds.Length;
            }

            //スキルの最大取得数に応じたボタンリストを生成
            for (int i = 0; i < skillMaxNumber; ++i)
            {
                GameObject button = Instantiate(skillCellButton);
                button.transform.SetParent(scrollView.content.transform);
                button.transform.localScale = Vector3.one;
                SkillChangeSkillCellButton skillButtonScript = button.GetComponent<SkillChangeSkillCellButton>();
                string title = "なし";
                string desc = string.Empty;
                int rank = 0;
                int kind = 0;
                // Slot i reads field skill_(i+1) and, further down, classSkills[i], so both arrays
                // are indexed by the same slot position.
                int skillId = allSkillIds[i];
                int resultSkillId = 0;

                // A skill id set to 0 reaches SetInformation as id 0, which hides the cell outside
                // None.
                if (hasSkillIds.Contains(skillId))
                {
                    skillId = 0;
                }

                if (hasBaseSkillIds.Count > 0)
                {
                    if (hasBaseSkillIds.Contains(skillId) == false)
                    {
                        skillId = 0;

                    }
                    else
                    {
                        // Takes the result of the matching composite entry; if several entries
                        // share the material id, the last one wins.
                        foreach (var skill in compositeSkills)
                        {
                            if (skill.material_skill_id == skillId)
                            {
                                resultSkillId = skill.result_skill_id;
                            }
                        }
                    }
                }

                //スキル名とスキル説明はスキルデータから取得
                if (skillId != 0)
                {
                    ++skillCount;

                    mst.mst_ClassSkill skillData = CharacterDatabase.getMstClassSkillData(skillId);
                    // An unknown id keeps the placeholder title with rank and kind 0, and only a
                    // debug log records it.
                    if (skillData != null)
                    {
                        title = skillData.name;
                        desc = skillData.effect;
                        rank = skillData.rank;
                        kind = skillData.kind;

                        // When no composite result was found, the result comes from the class
                        // skill at the same slot; in None status this decides between the learn
                        // and mix buttons.
                        if (resultSkillId == 0)
                        {
                            common.ClassSkill skill = classSkills[i];
                            resultSkillId = skill.result_skill_id;
                        }
                    }
                    else
                    {
                        Debug.Log("スキルID: " + skillId + " が見つからないようです");
                    }
                }

                skillButtonScript.SetInformation(skillId, rank, kind, title, desc, resultSkillId);
            }
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Going back from SelectAdd or SelectMix returns to the material character panel, and any
        /// other status returns to the character select panel. The status itself is left unchanged.
        /// </summary>
        public void OnClick_ReturnButton()
        {
            util.MonoSingleton<AudioManager>.instance.PlayNo();
            Close();

            SkillChangeScene script = sceneScript.GetComponent<SkillChangeScene>();
            switch (script.status)
            {
                case SkillChangeScene.Status.SelectAdd:
                case SkillChangeScene.Status.SelectMix:

                    //取得可能なスキルの選択処理を行う
                    SkillChangeMaterialCharacterSelectPanel skillChangeMaterialCharacterSelectPanel = materialSelectPanel.GetComponent<SkillChangeMaterialCharacterSelectPanel>();
                    skillChangeMaterialCharacterSelectPanel.Open();
                    break;
                default:
                    SkillChangeCharacterSelectPanel skillChangeCharacterSelectPanel = characterSelectPanel.GetComponent<SkillChangeCharacterSelectPanel>();
                    skillChangeCharacterSelectPanel.Open();
                    break;
            }

        }
    }
}
