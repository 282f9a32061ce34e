/*
 * Each click flips the enabled state of every listed Image and Text together, hiding or showing
 * them all. Re-enabling the object always starts from shown.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickDisplaySwitcher : MonoBehaviour , IPointerClickHandler {

	[SerializeField]
	private Image[] targetImages;
	[SerializeField]
	private Text[] targetTexts;

	private bool isDisplay = true;

	void OnEnable(){
		isDisplay = true;
		SetDisplay ();
	}

	#region IPointerClickHandler implementation

	public void OnPointerClick (PointerEventData eventData)
	{
		isDisplay = !isDisplay;
		SetDisplay ();

	}

	#endregion

	private  void SetDisplay(){
		for(int i=0; i<targetImages.Length; i++){
			targetImages[i].enabled = isDisplay;
		}

		for(int i=0; i<targetTexts.Length; i++){
			targetTexts[i].enabled = isDisplay;
		}
	}
}
