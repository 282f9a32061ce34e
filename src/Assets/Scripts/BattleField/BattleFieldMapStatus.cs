/*
 * Shows a dungeon's name and a progress value, both on a slider and as a label out of 100.
 */
using UnityEngine;
using common;
using UnityEngine.UI;

namespace BattleField
{
    public class BattleFieldMapStatus : MonoBehaviour
    {
		[SerializeField]
		Text MapName;

		[SerializeField]
		Slider ProgressSlider;

		[SerializeField]
		Text ProgressText;

        public void SetInformation(Dungeon dungeon, int progress = 0)
        {
            MapName.text = dungeon.name;
			ProgressSlider.value = (float)progress;
			// For example, progress 40 gives "進行度\t40/100"; the label always ends in /100 whatever
			// the slider's range.
			ProgressText.text = string.Format("進行度\t{0}/100", progress);

        }
    }
}
