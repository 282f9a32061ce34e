/*
 * Shows one equipment's name in a frame; a null equipment leaves the previous name unchanged.
 */
using common;
using UnityEngine;
using UnityEngine.UI;

public class BlacksmithGoodsFrame :  MonoBehaviour
{
	public Image itemIcon;
	public Text itemNameText;
	public Image rarityIcon;

	public virtual void SetInformation (Equipment equipment)
	{
		if (equipment != null) {
			this.itemNameText.text = equipment.Name;
		}
	}
}
