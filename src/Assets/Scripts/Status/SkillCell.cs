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
    public void SetInformation(common.ClassSkill mcs = null)
    {
        if (mcs == null)
        {
            gameObject.SetActive(false);
            return;
        }
        skillName.text = mcs.name;
        description.text = mcs.effect;
        rarity.sprite = raritySprites[mcs.rank - 1];

        gameObject.SetActive(true);
    }
}
