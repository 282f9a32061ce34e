/*
 * A single sort option: it shows its label and, when clicked, passes that same label to the
 * callback it was given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dialog
{
	public class SortButton : MonoBehaviour
	{
		//-----------------------------------------
		//  Inspectors
		//-----------------------------------------
		[SerializeField]
		[Header("Inspectors")]
		private Text nameText;

		//-----------------------------------------
		//  Private fields
		//-----------------------------------------
		private string buttonName;

		/// <summary>
		/// Set by SortDialog; a null callback makes a click do nothing.
		/// </summary>
		private Action<string> callback;


		void Start()
		{
		}

		/// <summary>
		/// Keeps the name both for the label and for the value sent back on click.
		/// </summary>
		public void SetInformation(string buttonName, Action<string> callback)
		{
			this.buttonName = buttonName;
			this.callback = callback;
			nameText.text = buttonName;
		}

		public void OnClickSortButton()
		{
			if (callback != null) callback(buttonName);
		}
	}
}
