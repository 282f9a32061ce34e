/*
 * Shows a selected equipment's name, and a null equipment leaves the text unchanged.
 * selectItemFrameType holds one of the two nested enum values.
 */
using UnityEngine;
using UnityEngine.UI;
using common;

public class StrengtheningSelectItemFrame : MonoBehaviour
{
	public SelectItemFrameType selectItemFrameType;
	public Image itemIcon;
	public Text itemNameText;
	public Image rarityIcon;
	public Text descriptionText;

	public void SetInformation (Equipment equipment)
	{
		if (equipment != null) {
			this.itemNameText.text = equipment.Name;
		}
	}
	public enum SelectItemFrameType
	{
		BlacksmithSelectPanel,
		BlacksmithStoneSelectPanel
	}
}
