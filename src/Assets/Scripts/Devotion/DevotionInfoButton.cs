/*
 * Fills a list entry from a character: keeps its id, sets the face icon and name, shows the level
 * as Lv plus the number (level 5 gives Lv5), and blanks the rarity and team text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Devotion
{
    public class DevotionInfoButton : MonoBehaviour
    {
        [SerializeField]
        Image faceIcon;
        [SerializeField]
        Text nameText;
        [SerializeField]
        Text rareText;
        [SerializeField]
        Text levelText;
        [SerializeField]
        Text teamText;

        public long trn_character_id;

        // Use this for initialization
        void Start()
        {

        }

        public void SetDevotionInfo(common.Character c)
        {
            this.trn_character_id = c.id;
            faceIcon.sprite = AssetBundleKeeper.GetCharaIcon(c);
            nameText.text = c.name;
            rareText.text = string.Empty;
            levelText.text = "Lv" + c.level;
            teamText.text = string.Empty;
        }

        /// <summary>
        /// Returns the displayed name text, not a stored character.
        /// </summary>
        public string GetCharacterName()
        {
            return nameText.text;
        }

    }
}
