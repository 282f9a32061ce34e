using UnityEngine;

public class BlacksmithDirection : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	[SerializeField]
	private Animator directAnim;
	/// <summary>
	/// Fires the same trigger on this object's Animator and on directAnim, so both play together.
	/// </summary>
	public void StartAnimation (string trigger)
	{
		this.GetComponent<Animator>().SetTrigger(trigger);

		directAnim.SetTrigger(trigger);
	}
}
