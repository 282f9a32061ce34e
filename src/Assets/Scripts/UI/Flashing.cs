/*
 * Blinks this object's Image by switching its whole color between fully transparent and white
 * every interval seconds, starting transparent, until the object is disabled or destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Flashing : MonoBehaviour
{
	[SerializeField]
	private float interval = 1f;

	private bool isEnable = true;	

	// Use this for initialization
	void Start ()
	{
		StartCoroutine (Blink ());
	}

	private IEnumerator Blink ()
	{
		Image img = GetComponent<Image> ();
		while (true) {
			if (isEnable) {
				// Overwrites the full color, so any tint set elsewhere is lost.
				img.color = Color.clear;
			} else {
				img.color = Color.white;
			}
			isEnable = !isEnable;
			yield return new WaitForSeconds (interval);
		}
	}
}
