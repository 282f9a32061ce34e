/*
 * Toggles a selectable list entry and numbers the selected entries in the order they were chosen,
 * using the static setCount shared by all instances. Selecting assigns the next number;
 * deselecting decrements setCount, and SetCountCheck shifts down each selected sibling under
 * content whose number was higher.
 */
using UnityEngine;
using UnityEngine.UI;

public class FarewellInfoButton : MonoBehaviour
{

    [SerializeField]
    GameObject content; // Content

    [SerializeField]
    GameObject countPanel;

    [SerializeField]
    private Text ItemNameText;

    [SerializeField]
    private Text CountText;

    public bool isSelected = false;

    private int count;

    // Use this for initialization
    private static int setCount = 0;
    void Start()
    {
        // Each instance's Start resets the shared counter to zero.
        setCount = 0;
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(ChangeItemState);
    }

    private void ChangeItemState()
    {
        util.MonoSingleton<AudioManager>.instance.PlayYes();
        if (isSelected)
        {
            this.countPanel.SetActive(false);

            setCount--;
            SetCountInformation(string.Empty);
            // Example: entries numbered 1, 2, 3; deselecting 2 sets setCount to 2 and renumbers 3
            // to 2.
            SetCountCheck();
        }
        else
        {
            this.countPanel.SetActive(true);
            setCount++;
            count = setCount;

            SetCountInformation(string.Empty + count);
        }

        isSelected = !isSelected;
    }

    //名前を返す
    public void SetItemInfomation(string name)
    {

        ItemNameText.text = name;
    }
    public string GetItemName()
    {
        return ItemNameText.text;
    }

    //個数を返す
    public void SetCountInformation(string name)
    {
        CountText.text = name;
    }
    public int GetCount()
    {
        // Parses the displayed text, so it is only valid while a number is shown.
        return int.Parse(CountText.text);
    }

    public void SetCountCheck()
    {
        foreach (Transform button in content.transform)
        {
            FarewellInfoButton fb = button.GetComponent<FarewellInfoButton>();

            if (fb != null && fb.isSelected)
            {
                if (count < fb.count)
                {
                    int c = fb.count - 1;
                    fb.SetCountInformation(string.Empty + c);
                    fb.count = c;
                }
            }
        }
    }
}
