/*
 * Fills one skill row with name, effect and rank sprite, or hides the row when given no skill.
 */
using UnityEngine;
using UnityEngine.UI;
using util;

public class SkillCell : MonoBehaviour
{
    [SerializeField]
    private Text skillName;

    [SerializeField]
    private Text description;

    [SerializeField]
    private Image rarity;

    [SerializeField]
    private Sprite[] raritySprites;

    //値が無ければ非表示にする
    public void SetInformation(common.ClassSkill skill = null)
    {
        if (skill == null)
        {
            gameObject.SetActive(false);
            return;
        }
        skillName.text = skill.name;
        description.text = skill.effect;
        // Rank counts from 1, so rank 1 takes raritySprites[0]; rank must lie between 1 and the
        // array length.
        rarity.sprite = raritySprites[skill.rank - 1];

        gameObject.SetActive(true);
    }
}
