/*
 * A cell for one training stone: SetInformation stores the stone and shows its name and count, and
 * a click hands that stone to the stone select panel.
 */
using common;
using UnityEngine;
using UnityEngine.UI;
using util;

namespace Blacksmith
{
	public class BlacksmithStoneCellButton : MonoBehaviour
	{
		[SerializeField]
		private Text StoneName;
		[SerializeField]
		private Text StoneNumber;
		[SerializeField]
		private BlacksmithStoneSelectPanel blacksmithStoneSelectPanel;

		private TrainingStone trainingStone;

		private void Start ()
		{
			// Resets the scale after the cell is parented with SetParent's default of keeping
			// world scale, which can change localScale.
			this.gameObject.transform.localScale = Vector3.one;
		}

		public void SetInformation (TrainingStone ts)
		{
			this.trainingStone = ts;
			this.StoneName.text = ts.name;
			this.StoneNumber.text = ts.count.ToString();
		}

		public void OnClick_Button ()
		{
			AudioManager.instance.PlayYes();

			blacksmithStoneSelectPanel.OnClick_TrainingStoneButton(trainingStone);
		}
	}
}
