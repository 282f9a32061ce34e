/*
 * When AnimationEnd runs, hides this stage, passes its character to the result panel and opens it,
 * so character must already be assigned by then.
 */
using UnityEngine;

namespace Devotion
{
    public class DevotionDirectStage : MonoBehaviour
    {

        [SerializeField] DevotionResultPanel ResultDevotionSeedPanel;

        public common.Character character;

        // Use this for initialization
        void Start()
        {

        }

        public void AnimationEnd()
        {
            this.gameObject.SetActive(false);
            ResultDevotionSeedPanel.character = character;
            ResultDevotionSeedPanel.Open();
        }
    }
}
