/*
 * Plays the training effect between confirmation and result. Open keeps the equipment and shows
 * the effect object; AnimationEnd hides the effect and passes that same equipment to the success
 * dialog.
 */
using common;
using UnityEngine;
using util;

namespace Blacksmith
{
	public class BlacksmithDirectStage : MonoBehaviour
	{
		[SerializeField]
		private GameObject DirectStage;
		[SerializeField]
		private BlacksmithSuccessDialog confirmDialog;
		private Equipment equipment;

		public void Open (Equipment equipment)
		{
			Debug.Log("BlacksmithDirectStage.Open ()");

			this.equipment = equipment;
			this.DirectStage.SetActive(true);
		}

		public void Close ()
		{
			this.DirectStage.SetActive(false);
		}

		public void AnimationEnd()
		{
			this.Close();
			this.confirmDialog.Open(this.equipment);
		}
	}
}
