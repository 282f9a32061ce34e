/*
 * Shows a character's dead-flag icon, or hides the image for Alive.
 */
using UnityEngine;
using UnityEngine.UI;
using common;

public class IconCharaDeadFlg : MonoBehaviour
{
	public Image image;
	public Sprite[] sources;

	public void SetInformation(def.DeadFlg deadFlg){
		SetInformation ((int)deadFlg);
	}

	public void SetInformation(int deadFlg)
	{
		
		if (deadFlg == (int)def.DeadFlg.Alive) {
			image.enabled = false;
			return;
		}
		image.enabled = true;
		// The flag's number indexes sources directly, so sources needs a slot at every non-Alive
		// value.
		image.sprite = sources [deadFlg];
	}
}
