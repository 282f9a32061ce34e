/*
 * Fills the result screen's status panel with the name, a rarity icon and a row of five stars per
 * growth stat. After its animation it shows the return button, and shows the retry button only if
 * SetRetry allowed it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GachaResult
{
    public class GachaResultStatus : MonoBehaviour
    {
        [SerializeField, HeaderAttribute("Inspector")]
        private Text nameText;
        [SerializeField]
        private Sprite[] characterRarityIconSprite;
        [SerializeField]
        private Image characterIcon;
        [SerializeField]
        private Image star;
        [SerializeField]
        private Image star_dark;
        [SerializeField]
        private GameObject[] statusStarArea;
        [SerializeField]
        private GameObject returnButton;
        [SerializeField]
        private GameObject retryGachaButton;

        private bool isRetry = false;

        void Start()
        {
        }

        public void SetInformation(common.Character c)
        {
            nameText.text = c.name;
            // rare is 1-based: rare 1 uses sprite 0.
            characterIcon.sprite = characterRarityIconSprite[c.rare - 1];
            // The seven stats come in a fixed order and are matched to statusStarArea by position,
            // so that array needs at least seven entries.
            int[] valueArray = { c.vit_growth, c.str_growth, c.pie_growth, c.dex_growth, c.int_growth, c.agi_growth, c.luk_growth };

            for (int j = 0; j < valueArray.Length; j++)
            {
                // Old stars are cleared first, so repeated calls do not stack rows.
                statusStarArea[j].transform.DestroyChildren();
                for (int i = 0; i < 5; i++)
                {
                    // A stat of v lights stars 0 through v: growth 2 gives three bright and two
                    // dark stars, 0 gives one bright star, 4 or more lights all five, and a
                    // negative value lights none.
                    if (i <= valueArray[j])
                    {
                        Image s = Instantiate<Image>(star);
                        s.gameObject.SetActive(true);
                        s.transform.SetParent(statusStarArea[j].transform, false);
                    }
                    else
                    {
                        Image s = Instantiate<Image>(star_dark);
                        s.gameObject.SetActive(true);
                        s.transform.SetParent(statusStarArea[j].transform, false);
                    }
                }
            }
        }

        public void SetRetry(bool retry)
        {
            this.isRetry = retry;
        }

        public void AnimationEnd()
        {
            returnButton.SetActive(true);
            this.retryGachaButton.SetActive(this.isRetry);
        }
    }
}
