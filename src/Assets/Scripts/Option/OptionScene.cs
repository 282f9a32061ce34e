/*
 * Option menu scene. Start reveals the debug and review buttons when their conditions hold. Each
 * click handler plays the confirm sound, then changes the scene, switches the sub scene, opens the
 * help, agreement or percentage web page, or opens the review dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using util;
using Dialog;

public class OptionScene : MonoBehaviour {
	[SerializeField]
	private Button DebugButon = null;
	[SerializeField]
	private Button ReviewButton = null;

	[Header("Prefab")]
	[SerializeField]
	private WebViewDialog webViewDialog = null;
	[SerializeField]
	private ReviewDialog reviewDialog;

	private void Start() {
		// The debug button is turned on only in development builds; otherwise it keeps its scene
		// state.
		if (Debug.isDebugBuild) {
			DebugButon.gameObject.SetActive(true);
		}
		// Any nonzero RegisterFlag shows the review button.
		if (PlayerPrefsHelper.RegisterFlag != 0) {
			ReviewButton.gameObject.SetActive(true);
		}

		MonoSingleton<GameManager>.instance.InitMenuScene();
	}

	public void ChangeScene(string nextScene) {
		MonoSingleton<AudioManager>.instance.PlayYes();
		// BGM is stopped only when moving to the DebugTest scene.
		if(nextScene == "DebugTest") {
			MonoSingleton<AudioManager>.instance.StopBGM(0);
		}
		MonoSingleton<GameManager>.instance.ChangeScene(nextScene);
	}

	public void ChangeSubScene(string nextScene) {
		MonoSingleton<AudioManager>.instance.PlayYes();
		MonoSingleton<GameManager>.instance.ChangeSubScene(nextScene);
	}

	public void OnClick_HelpButton() {
		MonoSingleton<AudioManager>.instance.PlayYes();
		webViewDialog.Open(URL.HELP);
	}

	public void OnClick_AgreementButton() {
		MonoSingleton<AudioManager>.instance.PlayYes();
		webViewDialog.Open(URL.AGREEMENT);
	}

	public void OnClick_PercentageButton() {
		MonoSingleton<AudioManager>.instance.PlayYes();
		webViewDialog.Open(URL.PERCENTAGE);
	}

	public void OnClick_ReviewButton() {
		MonoSingleton<AudioManager>.instance.PlayYes();
		// Opens the review dialog in its Option mode.
		reviewDialog.Open(Dialog.ReviewType.Option);
	}
}
