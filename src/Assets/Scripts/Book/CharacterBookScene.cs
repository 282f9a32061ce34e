/*
 * Builds the character book scene. Start creates one cell per book entry under the scroll view's
 * content. A click on a known character opens the detail panel. A click on an unknown character
 * plays the refusal sound and the cell's bounce.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using common;
using def;
using util;

public class CharacterBookScene : MonoBehaviour {
	[SerializeField]
	[Header("Inspector")]
	private SubTitle subTitle = null;

	[SerializeField]
	private ScrollRect scrollView = null;

	[SerializeField]
	[Header("Panel")]
	private GameObject listPanel = null;
	[SerializeField]
	private PictureBook.CharacterBookDetailPanel detailPanel;

	[Header("Prefab")]
	[SerializeField]
	private PictureBook.CharacterBookCellButton cellButton = null;

	private void Start() {
		MonoSingleton<GameManager>.instance.InitMenuScene();
		subTitle.SetInformation("◆志士図鑑　<size=24>志士を選択してください</size>");

		List<CharacterBook> books = CharacterDatabase.GetCharacterBookList();
		for(int i = 0; i < books.Count; ++i) {
			var cell = Instantiate(cellButton);
			// Passing false for worldPositionStays keeps the prefab's local layout values under
			// the content transform.
			cell.transform.SetParent(this.scrollView.content, false);
			cell.SetInformation(books[i]);
		}
	}

	public void OnClick_CellButton(PictureBook.CharacterBookCellButton button) {
		// A nonzero display marks the character as known, the same check the cell uses to show its
		// icon.
		if(button.cBook.display != 0) {
			MonoSingleton<AudioManager>.instance.PlayYes();
			this.listPanel.SetActive(false);
			// The list is hidden before Open, and the detail panel activates itself only after its
			// portrait loads.
			this.detailPanel.Open(button.cBook);
		}else {
			MonoSingleton<AudioManager>.instance.PlayNo();
			button.UnknownAnimation();
		}
	}

	public void OnClick_ReturnButton(string sceneName) {
		MonoSingleton<AudioManager>.instance.PlayReturn();
		// Plays the return sound and switches to the sub scene named by the button's argument.
		MonoSingleton<GameManager>.instance.ChangeSubScene(sceneName);
	}
}
