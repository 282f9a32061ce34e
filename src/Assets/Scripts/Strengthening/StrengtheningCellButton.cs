/*
 * A list cell holding one equipment: it shows the equipment's name, and on click plays a sound and
 * passes the equipment to the owning panel's Next.
 */
using UnityEngine;
using UnityEngine.UI;
using common;

public class StrengtheningCellButton : MonoBehaviour
{
	public Text text;

	Equipment equipment;
	StrengtheningSelectPanel equipmentSelectPanel;
	public void SetInformation(StrengtheningSelectPanel equipmentSelectPanel,Equipment equipment)
	{
		this.equipmentSelectPanel=equipmentSelectPanel;
		this.equipment=equipment;
		this.text.text=equipment.Name;
	}

	public void Onclick_Button()
	{
		AudioManager.instance.PlayYes();
		equipmentSelectPanel.Next(this.equipment);
	}
}
