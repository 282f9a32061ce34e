/*
 * Issues a change-over ID. Open resets the panel to its issue state. The issue button posts a
 * request while a wait dialog is shown. The callback puts the returned password on screen and
 * swaps the issue button for the description text. A copy button places the shown text on the
 * system clipboard.
 */
using Dialog;
using send;
using response;
using System;
using UnityEngine;
using UnityEngine.UI;
using util;

namespace Option {
	public class OptionChangeOverPanel : MonoBehaviour {

		[Header("Inscpector")]
		[SerializeField]
		private Text passwordText = null;
		[SerializeField]
		private Button button = null;
		[SerializeField]
		private Text buttonText = null;
		[SerializeField]
		private Text descriptionText = null;

		public void Open() {
			MonoSingleton<AudioManager>.instance.PlayYes();
			this.gameObject.SetActive(true);
			// Clearing the text and showing the button again makes each Open start from the issue
			// state, even after an ID was shown earlier.
			this.passwordText.text = string.Empty;
			this.buttonText.text = "引き継ぎID発行";
			this.button.gameObject.SetActive(true);
			this.descriptionText.gameObject.SetActive(false);
		}

		public void Close() {
			MonoSingleton<AudioManager>.instance.PlayReturn();
			this.gameObject.SetActive(false);
		}

		public void OnClick_ChangeOverButton() {
			MonoSingleton<AudioManager>.instance.PlayYes();
			SendBase sendData = new SendBase();

			MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
			// The request carries only the base send data, and PlayerChangeOverCallback receives
			// the raw JSON reply.
			MonoSingleton<HttpManager>.instance.Post<SendBase>(URL.PLAYER_CHANGEOVER, sendData, PlayerChangeOverCallback);
		}

		public void PlayerChangeOverCallback(string json) {
			// The wait dialog is closed first, so it is gone on both the error path and the
			// success path.
			MonoSingleton<DialogManager>.instance.waitDialog.Close();

			response_PlayerChangeOver response;
			// When the check fails, the modal dialog is handed to the response check, and the
			// panel stays in its issue state.
			if (!ResponseHelper.CheckResponse(json, out response, MonoSingleton<DialogManager>.instance.modalDialog, isSerialization: true)) {
				return;
			}

			this.passwordText.text = response.trn_change_over.password;

			// After a successful issue, the button is hidden so the ID cannot be requested again
			// until the next Open.
			this.button.gameObject.SetActive(false);
			this.descriptionText.gameObject.SetActive(true);
		}

		public void OnClick_CopyButton() {
			MonoSingleton<AudioManager>.instance.PlayYes();
			// Copies whatever text is shown at this moment.
			GUIUtility.systemCopyBuffer = passwordText.text;

			string message = Environment.NewLine + "引き継ぎIDをコピーしました" + Environment.NewLine;
			MonoSingleton<DialogManager>.instance.modalDialog.Message(message);
		}
	}
}
