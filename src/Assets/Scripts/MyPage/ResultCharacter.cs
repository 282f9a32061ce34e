/*
 * Shows one character's result. SetInfo fills the level text, the experience slider and the
 * level-up mark, then adds a face cell when the character's data is found. SetEmpty hides all of
 * these and destroys every child of the face container.
 */
using UnityEngine;
using UnityEngine.UI;

using common;
using response;

public class ResultCharacter : MonoBehaviour {

	[SerializeField] RectTransform faceContainer;
	[SerializeField] Text levelText;
	[SerializeField] Slider expSlider;
	[SerializeField] GameObject levelUp;
	[SerializeField] CharacterCellButton characterCellButton;

	// Use this for initialization
	void Start ()
	{
	}

	public void SetInfo(long trn_character_id, float expValue, string level, bool isLevelup = false)
	{
		levelText.text = level;
		expSlider.value = expValue;
		
		levelText.gameObject.SetActive(true);
		expSlider.gameObject.SetActive(true);
		
		levelUp.SetActive(isLevelup);
		
		Character c = CharacterDatabase.GetCharacterData(trn_character_id);
		// Level and experience stay visible even when no character data exists; only the face is
		// skipped.
		if (c == null) {
			return;
		}
		
		// A new cell is instantiated under faceContainer on each call, and DestroyButton is called
		// on it before it is filled.
		var cb = faceContainer.InstantiateChild<CharacterCellButton>(characterCellButton.gameObject, string.Empty);
		cb.DestroyButton();
		cb.SetInformation(c);
	}

	public void SetEmpty()
	{
		levelUp.SetActive(false);
		
		levelText.gameObject.SetActive(false);
		expSlider.gameObject.SetActive(false);

		faceContainer.DestroyChildren();
	}
}
