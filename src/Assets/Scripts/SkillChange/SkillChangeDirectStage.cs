/*
 * Plays the result effect after a skill operation and then reports the outcome. Open stores the
 * numeric result and the status, sets the character icon, plays a sound and activates the stage.
 * Close, which SkillChangeDirectFrame calls when the effect ends or is skipped, hides the stage
 * and shows a success or failure message worded by status. Dismissing that message hides the
 * confirm panel and refreshes and reopens the base character selection.
 */
using UnityEngine;
using UnityEngine.UI;
using util;

namespace SkillChange
{
	/// <summary>
	/// 継承演出開始の処理.
	/// </summary>
	public class SkillChangeDirectStage : MonoBehaviour
	{
		//キャラのアイコンの画像
		[SerializeField]
		private Image imageCharacter;
		//親キャラ選択パネルへポインタ
		[SerializeField]
		private SkillChangeCharacterSelectPanel characterSelectPanel;


		//継承を行なったパネル
		private GameObject confirmPanel;
		/// <summary>
		/// Parsed result from the reply; 1 means success.
		/// </summary>
		private int soulResult;
		private SkillChangeScene.Status status;

		// Use this for initialization
		private void Start()
		{
		}

		/// <summary>
		/// The panel passed in stays active while the effect plays; it is hidden only when the
		/// result dialog is dismissed.
		/// </summary>
		public void Open(common.Character character, int soulResult, SkillChangeScene.Status status, GameObject closePanel)
		{
			AudioManager.instance.PlaySE("se_0014");

			//魂入成否
			this.soulResult = soulResult;

			//ステータス
			this.status = status;

			//キャラアイコンの設定
			imageCharacter.sprite = AssetBundleKeeper.GetCharaIcon(character);

			//演出開始
			gameObject.SetActive(true);

			//前画面のポインタ
			confirmPanel = closePanel;
		}



		/// <summary>
		/// 演出を終了する時.
		/// </summary>
		public void Close()
		{
			gameObject.SetActive(false);

			switch (status)
			{
				//忘却
				case SkillChangeScene.Status.SelectDelete:
					// Only exactly 1 counts as success; any other value shows the failure message.
					if (soulResult == 1)
					{
						DialogManager.instance.modalDialog.Message("亡魂は成功しました" + System.Environment.NewLine, "亡魂成功", closeDialogCallback);
					}
					else
					{
						DialogManager.instance.modalDialog.Message("亡魂は失敗しました" + System.Environment.NewLine, "亡魂失敗", closeDialogCallback);
					}
					break;

				//編纂
				case SkillChangeScene.Status.SelectMix:
					if (soulResult == 1)
					{
						DialogManager.instance.modalDialog.Message("昇魂は成功しました" + System.Environment.NewLine, "昇魂成功", closeDialogCallback);
					}
					else
					{
						DialogManager.instance.modalDialog.Message("昇魂は失敗しました" + System.Environment.NewLine, "昇魂失敗", closeDialogCallback);
					}
					break;

				//吸収
				default:
					// The default covers SelectAdd and any other status.
					if (soulResult == 1)
					{
						DialogManager.instance.modalDialog.Message("入魂は成功しました" + System.Environment.NewLine, "入魂成功", closeDialogCallback);
					}
					else
					{
						DialogManager.instance.modalDialog.Message("入魂は失敗しました" + System.Environment.NewLine, "入魂失敗", closeDialogCallback);
					}
					break;

			}

		}

		/// <summary>
		/// The dialog's int argument is not used; the list is refreshed before the panel opens so
		/// it reflects the changed data.
		/// </summary>
		private void closeDialogCallback(int i)
		{
			confirmPanel.SetActive(false);
			characterSelectPanel.Refresh();
			characterSelectPanel.Open();
		}
	}
}
