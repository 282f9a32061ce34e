/*
 * Shows the result after a successful training. Open places the equipment as it was passed in next
 * to a copy reloaded from GoodsDatabase by id and goods type, which reflects the stack the check
 * dialog wrote. Closing also hides the stone panel and reopens the equipment list.
 */
using common;
using UnityEngine;
using UnityEngine.UI;
using util;

namespace Blacksmith
{
	public class BlacksmithSuccessDialog : MonoBehaviour
	{

		public BlacksmithGoodsFrame before;

		public BlacksmithGoodsFrame after;

		public Text beforeParameter;

		public Text afterParameter;

		[SerializeField]
		private BlacksmithStoneSelectPanel stoneSelectPanel;
		[SerializeField]
		private StrengtheningSelectPanel strengtheningSelectPanel;

		private void Start ()
		{



		}

		public void OnClick_UnderstandButton ()
		{
			AudioManager.instance.PlayYes();
			this.Close();
		}

		public void Open (Equipment beforeEquipment)
		{
			this.gameObject.SetActive(true);

			Equipment afterEquipment = GoodsDatabase.GetEquipment(beforeEquipment.id,beforeEquipment.goodsType);

			this.before.SetInformation(beforeEquipment);
			this.after.SetInformation(afterEquipment);
		}

		public void Close ()
		{
			this.gameObject.SetActive(false);
			this.stoneSelectPanel.Close();
			this.strengtheningSelectPanel.Open();
		}
	}
}
