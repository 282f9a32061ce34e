/*
 * Lists the player's training stones for the chosen equipment. Open stores the equipment, shows
 * it, and rebuilds the list. A stone cell's click opens the check dialog with the stored equipment
 * and that stone, and Return reopens the select panel with its earlier selection.
 */
using System.Collections.Generic;
using common;
using UnityEngine;
using UnityEngine.UI;
using util;

namespace Blacksmith
{
	public class BlacksmithStoneSelectPanel : MonoBehaviour
	{

		[SerializeField]
		private ScrollRect ScrollView;

		[SerializeField]
		[Header("Prefab")]
		private BlacksmithStoneCellButton StoneCellButtonPrefab;


		[SerializeField]
		[Header("Panel")]
		private BlacksmithSelectPanel SelectPanel;
		[SerializeField]
		private StrengtheningSelectItemFrame strengtheningSelectItemFrame;
		[SerializeField]
		private BlacksmithCheckDialog blacksmithCheckDialog;

		private Equipment equipment;


		private void Start ()
		{
			this.CreateStoneList();
		}

		public void CreateStoneList()
		{
			// Old cells are destroyed first so that repeated builds don't stack duplicates, and so
			// counts used up by earlier training are refreshed.
			this.ScrollView.content.transform.DestroyChildren();
			
			// One cell is made per training_stone stack; an empty list leaves the scroll view
			// empty.
			List<Supply> supplyList = SupplyDatabase.GetStacks(def.SupplyType.training_stone);
			
			for (int i = 0; i < supplyList.Count; i++)
			{
				TrainingStone ts = supplyList[i] as TrainingStone;
				
				BlacksmithStoneCellButton stoneCell = Instantiate(this.StoneCellButtonPrefab);
				stoneCell.transform.SetParent(this.ScrollView.content.transform);
				stoneCell.SetInformation(ts);
			}
		}

		public void OnClick_ReturnButton ()
		{
			AudioManager.instance.PlayNo();
			this.Close();
			this.SelectPanel.Open(null, null);
		}

		public void OnClick_TrainingStoneButton(TrainingStone ts)
		{
			this.blacksmithCheckDialog.Open(this.equipment, ts);
		}

		public void Open(Equipment equipment)
		{
			this.equipment = equipment;
			this.strengtheningSelectItemFrame.SetInformation(equipment);
			this.CreateStoneList();
			this.gameObject.SetActive(true);

		}

		public void Close ()
		{
			this.gameObject.SetActive(false);
		}
	}
}
