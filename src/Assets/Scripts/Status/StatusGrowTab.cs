/*
 * Shows a character's name and kana, plus one StatusGrowthBar row for each of the seven
 * growthNames.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusGrowTab : MonoBehaviour
{
    [SerializeField]
    private GameObject growthField;
    [SerializeField]
    private Text textName;
    [SerializeField]
    private Text textKana;

    [SerializeField]
    [HeaderAttribute("Prefab")]
    private StatusGrowthBar statusGrowthBar;

    private string[] growthNames = new string[7] { "防御成長", "医術成長", "学識成長", "命運成長", "撃剣成長", "銃術成長", "俊敏成長" };

    // Use this for initialization
    void Start()
    {
    }

    // 表示の初期値を格納
    public void setInformation(string name, string kana, int[] stars)
    {
        this.textName.text = name;
        this.textKana.text = kana;

        // Expects stars to hold at least seven values. Each call adds seven new bars to
        // growthField without removing earlier ones.
        for (int i = 0; i < 7; i++)
        {
            StatusGrowthBar growthBar = Instantiate(statusGrowthBar);
            growthBar.transform.SetParent(growthField.transform);
            growthBar.transform.localScale = Vector3.one;
            // Stars are shifted by one, so a stored value of 2 lights three stars.
            growthBar.setInformation(this.growthNames[i], stars[i] + 1);
        }
    }

    // 開く
    public void Open()
    {
        gameObject.SetActive(true);
    }

    // 閉じる
    public void Close()
    {
        gameObject.SetActive(false);
    }
}
