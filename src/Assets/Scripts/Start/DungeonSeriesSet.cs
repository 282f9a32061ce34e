/*
 * Shows a progress value by writing it straight into the slider's value.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonSeriesSet : MonoBehaviour {
	[Header("Inspectors")]
	[SerializeField]
	private Slider slider;

	// Use this for initialization
	void Start () {
		
	}

	public void SetInformation( float percent )
	{
		slider.value = percent;
	}

}
