/*
 * Draws one growth row: a label and a set of star images, where the first openStars images switch
 * to spriteStars[1].
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusGrowthBar : MonoBehaviour
{
    [SerializeField]
    private Text textName;
    [SerializeField]
    private Image[] imageStar;
    [SerializeField]
    private Sprite[] spriteStars;

    // Use this for initialization
    void Start()
    {
    }

    public void setInformation(string name, int openStars)
    {
        this.textName.text = name;

        // openStars must not exceed imageStar's length. Stars beyond openStars keep their current
        // sprite.
        for (int i = 0; i < openStars; i++)
        {
            imageStar[i].sprite = spriteStars[1];
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
