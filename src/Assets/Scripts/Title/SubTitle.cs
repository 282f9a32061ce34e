/*
 * Writes the given message into the serialized Text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubTitle : MonoBehaviour
{
	#region public variable
	[Header("Inspector")]
	[SerializeField] private Text message;
	#endregion public variable

	public void SetInformation(string message)
	{
		this.message.text = message;
	}
}
