/*
 * Shows a party's number by picking the sprite at its index.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyPagePartyNo : MonoBehaviour {
	public Sprite[] sources;
	public Image image;

	void Start () {
	
	}

	public void SetInformation(int party_index)
	{
		image.sprite = sources[party_index];
	}
}
