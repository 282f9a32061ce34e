/*
 * Shows the sprite for a party index, or hides the image when the index is negative.
 */
using UnityEngine;
using UnityEngine.UI;
using common;

public class IconPartyIndex : MonoBehaviour
{
	public Image image;
	public Sprite[] sources;
	public void SetInformation(Party party){
		SetInformation (party.party_index);
	}

	public void SetInformation(int index){
		if (index < 0) {
			image.enabled = false;
			return;
		}
		image.enabled = true;
		// The index maps straight into sources, so index 0 uses the first sprite.
		image.sprite = sources [index];
	}
}
