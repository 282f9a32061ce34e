/*
 * Wraps one Button so callers can toggle whether it accepts clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyPageSortieButton : MonoBehaviour {

	public Button button;

	void Start()
    {
    }
    
    public void SetEnabled(bool isEnabled)
    {
    	button.interactable = isEnabled;
    }
}
