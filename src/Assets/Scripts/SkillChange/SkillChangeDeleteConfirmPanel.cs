/*
 * Shows the confirmation for forgetting the base character's selected skill by using up a material
 * character, reading the selected ids from SkillChangeScene. Open fills in both characters, the
 * skill, and a success rate and coin cost taken from the forget master row for the material's
 * rarity. OnClick_EnterButton checks the coins and posts the forget request. SoulForgetCallback
 * checks the reply, resets the status, applies the deletions and updates it carries to the local
 * database, then starts the result effect. An empty reply, or one without a result, ends in a
 * connect-error dialog.
 */
using mst;
using response;
using System;
using UnityEngine;
using UnityEngine.UI;
using util;

namespace SkillChange
{

	/// <summary>
	/// 忘却確認パネル.
	/// </summary>
	public class SkillChangeDeleteConfirmPanel : MonoBehaviour
	{
		//パネルのタイトルに表示する文言
		[SerializeField]
		private string subTitleString;	//忘却確認
		//サブタイトルコンポーネント
		[SerializeField]
		private SubTitle subTitle;
		//資材キャラ選択パネルへのポインタ
		[SerializeField]
		private GameObject materialCharacterSelectPanel;
		//親キャラ選択パネルへのポインタ
		[SerializeField]
		private GameObject characterSelectPanel;
		/// <summary>
		/// Carries SkillChangeScene, which supplies the ids and the rarity icons.
		/// </summary>
		[SerializeField]
		private GameObject sceneScript;
		//忘却演出へのポインタ
		[SerializeField]
		private SkillChangeDirectStage DirectStage;
		//キャラ名のテキスト
		[SerializeField]
		private Text textBaseName;
		[SerializeField]
		private Text textMaterialName;
		//キャラアイコンの画像
		[SerializeField]
		private Image imageBaseCharacter;
		[SerializeField]
		private Image imageMaterialCharacter;
		//成功率テキスト
		[SerializeField]
		private Text textProbability;
		//金額のテキスト
		[SerializeField]
		private Text textCost;
		//スキルのテキスト
		[SerializeField]
		private Text textSkillName;
		[SerializeField]
		private Text textSkillDescription;
		//スキルのレアリティアイコンの画像
		[SerializeField]
		private Image imageSkillRankIcon;

		//他の選択してるキャラと見た目変えたり、ステータス表示したりするキャラのid
		//SkillChangeCharacterSelectPanelの呼び元と合わす
		private int mst_character_id;

		// 忘魂金額
		private int needCost;

		//パネルを開いた時の親キャラのステータス
		private common.Character character;

		// Use this for initialization
		private void Start()
		{
		}

		/// <summary>
		/// Opens this instance.
		/// </summary>
		public void Open()
		{
			//サブタイトルの文字を入れる
			subTitle.SetInformation(subTitleString);

			SkillChangeScene scene = sceneScript.GetComponent<SkillChangeScene>();

			//ベースキャラの情報を取る
			character = new common.Character(CharacterDatabase.GetStatus(scene.baseCharacterId));


			//親キャラのレベルと名前を表示する
			textBaseName.text = character.name + " Lv." + character.level;

			//親キャラのアイコンを設定する
			imageBaseCharacter.sprite = AssetBundleKeeper.GetCharaIcon(character);

			mst_character_id = character.mst_character_id;

			//資材キャラの情報を取る
			common.Character materialCharacter = new common.Character(CharacterDatabase.GetStatus(scene.materialCharacterId));


			//キャラのレベルと名前を表示する
			textMaterialName.text = materialCharacter.name + " Lv." + materialCharacter.level;

			//キャラのアイコンを設定する
			imageMaterialCharacter.sprite = AssetBundleKeeper.GetCharaIcon(materialCharacter);


			//忘却するスキル情報を反映
			mst.mst_ClassSkill skill = CharacterDatabase.getMstClassSkillData(scene.baseSkillId);

			//忘却スキルの名前、説明を表示する
			textSkillName.text = skill.name;
			// The skill shown is the base character's selected skill, baseSkillId, which is the
			// one being forgotten.
			textSkillDescription.text = skill.effect;

			//忘却スキルのレアリティアイコンを設定
			imageSkillRankIcon.sprite = scene.rarityIcons[skill.rank - 1];


			//成功率と金額を算出
			mst.mst_SoulForget soulForgetData = TempleDatabase.GetSoulForgetDataFromRare(materialCharacter.rare);

			//成功率を表示
			float probability = soulForgetData.success_percent;

			// The percentage is shown as stored, with no rate, rounding or cap applied.
			textProbability.text = probability + "%";

			//忘魂に掛かるお金を算出
			textCost.text = soulForgetData.game_coin.ToCommaFormat();
			// Stored for the coin check in OnClick_EnterButton, so Open must run first.
			needCost = soulForgetData.game_coin;

			//パネルを表示する
			gameObject.SetActive(true);
		}



		/// <summary>
		/// Close this instance.
		/// </summary>
		public void Close()
		{
			gameObject.SetActive(false);
		}



		/// <summary>
		/// 忘却ボタンをクリックした時.
		/// </summary>
		public void OnClick_EnterButton()
		{
			AudioManager.instance.PlayYes();

			//銭貨のチェック
			common.Player player = PlayerDatabase.GetPlayerData();

			// A coin shortfall only shows an error; no request is sent.
			if (player.game_coin < needCost)
			{
				DialogManager.instance.modalDialog.ErrorMessage("銭貨が不足しています", string.Empty, false, null);
			}
			else
			{
				SkillChangeScene scene = sceneScript.GetComponent<SkillChangeScene>();

				//まずAPIにアクセスしてデータを書き換える
				send.send_SoulForget send = new send.send_SoulForget
				(
					scene.baseCharacterId
					,scene.materialCharacterId
					,scene.baseSkillId
				);

				HttpManager.instance.Post(URL.SOUL_FORGET, send, SoulForgetCallback);
			}
		}



		/// <summary>
		/// 忘魂終了のコールバック.
		/// </summary>
		/// <param name="json">bodyの中身を格納するメンバ</param>
		public void SoulForgetCallback(string json)
		{
			Debug.Log(json);

			// A null or empty body skips to the connect error at the end.
			if (!string.IsNullOrEmpty(json))
			{
				response.response_SoulForget res;

				if(!ResponseHelper.CheckResponse(json, out res,  DialogManager.instance.modalDialog, false))
					return;

				// The raw text must also contain the quoted soul_result key; a reply that passes
				// CheckResponse without it falls through to the connect error.
				if (json.IndexOf("\"soul_result\"") >= 0)
				{

					SkillChangeScene scene = sceneScript.GetComponent<SkillChangeScene>();

					// Captured before the reset so the effect picks the forget wording.
					SkillChangeScene.Status nextPanelStatus = scene.status;

					//シーンの状態を親キャラ選択に戻す
					scene.status = SkillChangeScene.Status.SelectBase;

					//キャラデータ削除
					foreach (trn.trn_CharacterStack delete in res.trn_character_stack.delete)
					{
						if (!delete.DeleteDatabase())
						{
							DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
							return;
						}
					}

					//資材キャラのスキルが別キャラのスキルと重複していた場合はそのキャラのスキルIDが変更される
					if (res.trn_player_unit.update != null)
					{
						// Updates may be absent from the reply; in that case the loop is skipped.
						foreach (trn.trn_PlayerUnit data in res.trn_player_unit.update)
						{
							if (!data.UpdateDatabase())
							{
								DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
								return;
							}
						}
					}

					//そのキャラの持ってたパーティーメンバーの情報を削除する
					foreach (trn.trn_PlayerUnit delete in res.trn_player_unit.delete)
					{
						if (!delete.DeleteDatabase())
						{
							DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
							return;
						}
					}

					//演出
					DirectStage.Open(character,int.Parse(res.soul_result.status), nextPanelStatus, gameObject);
					// Returning here keeps the connect error below for replies that never get this
					// far.
					return;
				}
			}

			// Reached for an empty body or a reply without soul_result; a reply that CheckResponse
			// rejects has already returned above.
			DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.ConnectError);
		}



		/// <summary>
		/// 戻るボタンをクリックした時.
		/// </summary>
		public void OnClick_ReturnButton()
		{
			AudioManager.instance.PlayNo();

			Close();
			// Going back reopens the material selection, whose Open rebuilds its list.
			SkillChangeMaterialCharacterSelectPanel materialCharacterSelectScript = materialCharacterSelectPanel.GetComponent<SkillChangeMaterialCharacterSelectPanel>();
			materialCharacterSelectScript.Open();
		}
	}
}
