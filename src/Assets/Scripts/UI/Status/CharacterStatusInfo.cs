/*
 * Popup for a master character: name, rarity icon, class skills and a row of five growth stars per
 * stat. It opens with a scale-up tween and closes with a scale-down tween that deactivates it and
 * then notifies ItemStatus.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using common;

public class CharacterStatusInfo : MonoBehaviour
{
	[SerializeField][Header("Inspector")]
	private Text nameText;
	[SerializeField]
	private Sprite[] characterRarityIconSprite;
	[SerializeField]
	private Image rarityIcon;
    //--- Star ---
    [SerializeField]
    private Image star;
    [SerializeField]
    private Image star_dark;
    [SerializeField]
    private GameObject[] statusStarArea;
	//--- スキル欄 ---
	[SerializeField]
	private SkillCell[] skillCells;

	[SerializeField]
	private ItemStatus itemStatus;

	// Use this for initialization
	void Start ()
	{

	}

	public void Open(int mst_character_id)
	{
		gameObject.SetActive (true);
		common.Character ch = CharacterDatabase.GetMasterCharacter (mst_character_id);
		nameText.text = ch.name;
		// rare counts from 1 into the sprite array.
		rarityIcon.sprite = characterRarityIconSprite[ch.rare - 1];
		// Every cell is cleared first, so cells beyond this character's skill count stay empty.
		// Skills must not outnumber the cells.
		for (int i = 0; i < skillCells.Length; i++) {
			skillCells [i].SetInformation (null);
		}
		ClassSkill[] skills = CharacterDatabase.GetClassSkills (ch);
		for (int i = 0; i < skills.Length; i++) {
			skillCells [i].SetInformation (skills [i]);
		}

        // This order must match statusStarArea: vit, str, pie, dex, int, agi, luk.
        int[] growths = new int[] {
            ch.vit_growth,
            ch.str_growth,
            ch.pie_growth,
            ch.dex_growth,
            ch.int_growth,
            ch.agi_growth,
            ch.luk_growth
        };

        for (int i = 0; i < statusStarArea.Length; i++)
        {
            statusStarArea[i].transform.DestroyChildren();
            for (int j = 0; j < 5; j++)
            {
                // Stars with an index up to the growth value are lit. Growth 2 lights stars 0, 1
                // and 2 and leaves two dark, and growth 0 still lights one.
                if (j <= growths[i])
                {
                    // The templates are cloned and activated, so the templates themselves can stay
                    // hidden.
                    Image starNew = GameObject.Instantiate(star);
                    starNew.gameObject.SetActive(true);
                    starNew.transform.SetParent(statusStarArea[i].transform, false);

                }
                else
                {
                    Image darkStarNew = GameObject.Instantiate(star_dark);
                    darkStarNew.gameObject.SetActive(true);
                    darkStarNew.transform.SetParent(statusStarArea[i].transform, false);
                }
            }
        }
        
        // Starting at zero scale makes the open tween grow the panel from nothing.
        transform.localScale = new Vector3(0, 0, 0);
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, def.GameSystem.OPEN_ANIME_HASH);
	}

    public void Close()
	{
		// Closing an already hidden panel does nothing, so no tween or callback runs.
		if (!gameObject.activeSelf) {
			return;
		}

        // The shared close settings are cloned so that adding oncomplete does not change them for
        // other users.
        var hash = def.GameSystem.CLOSE_ANIME_HASH.Clone() as Hashtable;
        hash.Add("oncomplete", "OnCompleteClose");

		iTween.Stop (gameObject);
        iTween.ScaleTo(gameObject, hash);
	}
    
    /// <summary>
    /// iTween calls this by name when the close tween ends.
    /// </summary>
    private void OnCompleteClose()
    {
        gameObject.SetActive(false);
        itemStatus.OnCompleteClose();
    }

}
