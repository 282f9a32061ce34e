/*
 * Shows a seed's name and remaining count, e.g. count 3 gives 残り3個, and keeps the seed plus its
 * list index for the selection panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeedButton : MonoBehaviour
{

    [SerializeField]
    Text nameText;
    [SerializeField]
    Text countText;

    public Seed seed;
    public int index;

    // Use this for initialization
    void Start()
    {

    }

    public void setInformation(int i, Seed seed)
    {
        this.index = i;
        this.seed = seed;
        nameText.text = seed.name;
        countText.text = "残り" + seed.count + "個";
    }
}
