/*
 * Tab toggle that sets its label and shows the on state as white text and the off state as the
 * Inspector color. The listener added in Start keeps the color in step with later toggle changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabToggle : MonoBehaviour
{
    //-----------------------------------------
    //	Inspector
    //-----------------------------------------
    [Header("Inspector")]
    public int index;

    [SerializeField]
    private Text toggleNameText;

    [SerializeField]
    private Toggle toggle;

    [SerializeField]
    private Color disableTextColor;

    // Use this for initialization
    void Start()
    {
        gameObject.transform.localScale = Vector3.one;
        // The listener is added in Start, so color changes before then come only from
        // SetInformation.
        toggle.onValueChanged.AddListener(ChangeTextColor);
    }

    public void SetInformation(int index, string name)
    {
        gameObject.SetActive(true);
        this.index = index;
        toggleNameText.text = name;

        // Only index 0 switches the toggle on. Other indexes are only recolored; isOn is not set
        // to false.
        if (index == 0)
        {
            toggle.isOn = true;
            toggleNameText.color = Color.white;
        }
        else
        {
            toggleNameText.color = disableTextColor;
        }
    }

    /// <summary>
    /// Same as the other overload, except the caller decides which tab starts on instead of index
    /// 0.
    /// </summary>
    public void SetInformation(int index, string name, bool isOn)
    {
        gameObject.SetActive(true);
        this.index = index;
        toggleNameText.text = name;

        if (isOn)
        {
            toggle.isOn = true;
            toggleNameText.color = Color.white;
        }
        else
        {
            toggleNameText.color = disableTextColor;
        }
    }

    /// <summary>
    /// Runs on every value change from the toggle after Start.
    /// </summary>
    private void ChangeTextColor(bool isOn)
    {
        if (isOn) toggleNameText.color = Color.white;
        else toggleNameText.color = disableTextColor;
    }
}
