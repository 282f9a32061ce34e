/*
 * Sets the text of one row in the farewell result list.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckFarewell : MonoBehaviour
{

    [SerializeField]
    private Text nameText;

    public void SetInformation(string name)
    {
        this.nameText.text = name;
    }
}
