/*
 * Lets the player pick a blacksmith action for one equipment. Open remembers the calling equipment
 * list panel and the equipment. Upgrade forwards that equipment to the stone selection panel, and
 * Return goes back to the remembered list panel.
 */
using common;
using UnityEngine;
using def;
using util;

namespace Blacksmith
{
	public class BlacksmithSelectPanel : MonoBehaviour
	{
		[Header("Panel")]
		[SerializeField]
		private BlacksmithStoneSelectPanel StoneSelectPanel;
		[SerializeField]
		private StrengtheningSelectItemFrame strengtheningSelectItemFrame;


		private StrengtheningSelectPanel strengtheningSelectPanel;
		private Equipment equipment;

		public void OnClick_SelectButton (int type)
		{
			AudioManager.instance.PlayYes();

			this.Close();

			switch ((BlacksmithType)type)
			{
				case BlacksmithType.Upgrade:
					this.StoneSelectPanel.Open(this.equipment);
					break;
				case BlacksmithType.LimitBreak:
					break;
			}
		}

		public void OnClick_ReturnButton ()
		{
			AudioManager.instance.PlayNo();
			this.Close();
			this.strengtheningSelectPanel.Open();
		}

		/// <summary>
		/// Null arguments keep the earlier values, so the stone panel's Open(null, null) shows this
		/// panel again with the same equipment and list panel.
		/// </summary>
		public void Open (StrengtheningSelectPanel equipmentSelectPanel = null, Equipment equipment = null)
		{
			if(equipmentSelectPanel)
			{
				this.strengtheningSelectPanel = equipmentSelectPanel;
			}

			if(equipment!=null)
			{
				this.equipment = equipment;
				this.strengtheningSelectItemFrame.SetInformation(equipment);
			}

			this.gameObject.SetActive(true);
		}

		public void Close ()
		{
			this.gameObject.SetActive(false);
		}
	}
}
