/*
 * Shows a title and a row of stars, lighting as many as the growth value.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステータス画面のスター
/// </summary>
public class ItemStatusGrowthStar : MonoBehaviour {

    [SerializeField]
    [Header("Sprites")]
    private Text titleText;

    [SerializeField]
    private Sprite[] sources;

    [Header("Inspecotrs")]
    [SerializeField]
    private Image[] stars;

    private void Start()
    {
       
    }

    public void SetInformation(string title,int growth)
    {
        titleText.text = title;

        for (int i = 0; i < stars.Length; i++)
        {
            // With five stars and growth 3, stars 0 to 2 are lit; growth 0 or less lights none.
            bool isLit = i < growth;
            //星の初期化
            stars[i].sprite = sources[isLit.ToInt()];
        }
    }

}
