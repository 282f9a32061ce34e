/*
 * Writes the given scene name into the serialized Text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneTitle : MonoBehaviour
{
	#region public variable
	[Header("Inspector")]
	[SerializeField] private Text sceneNameText;
	#endregion public variable

	public void SetInformation(string name)
	{
		this.sceneNameText.text = name;
	}
}
