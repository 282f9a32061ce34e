/*
 * Open and Close show or hide this component's game object.
 */
using UnityEngine;

public class StatusSkillTab : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	public void Open () {
		gameObject.SetActive (true);
	}
	
	public void Close () {
		gameObject.SetActive (false);
	}
	
}
