/*
 * Shows the confirmation for copying a skill from a material character onto a base character,
 * either adding it (SelectAdd) or merging it with a base skill (SelectMix), using the selections
 * held by SkillChangeScene. Open fills in the names, icons, skill texts, success rate and coin
 * cost, and keeps the cost and the base character for later. OnClick_EnterButton checks the
 * player's coins against that cost and posts one of two requests. SoulLearnCallback checks the
 * reply, writes it to the local database, resets the scene status to SelectBase and hands the
 * result to SkillChangeDirectStage. Open must run before the enter button, since both later steps
 * use the values it stores.
 */
using mst;
using response;
using UnityEngine;
using UnityEngine.UI;
using util;

namespace SkillChange
{
	/// <summary>
	/// 継承確認パネル.
	/// </summary>
	public class SkillChangeConfirmPanel : MonoBehaviour
	{

		//パネルのタイトルに表示する文言
		[SerializeField]
		private string[] subTitleStrings;	// [0]:吸収スキル継承確認 [1]:編纂スキル継承確認
		//サブタイトルコンポーネント
		[SerializeField]
		private SubTitle subTitle;
		/// <summary>
		/// The object carrying SkillChangeScene; each method fetches the component again, and the
		/// scene's status and selected ids drive everything this panel shows and sends.
		/// </summary>
		[SerializeField]
		private GameObject sceneScript;
		//入魂パネルへポインタ
		[SerializeField]
		private GameObject skillSelectPanel;
		//親キャラ選択パネルへのポインタ
		[SerializeField]
		private GameObject characterSelectPanel;
		//継承演出へのポインタ
		[SerializeField]
		private SkillChangeDirectStage DirectStage;
		//各ボタンへのポインタ
		[SerializeField]
		private Button mixButton;
		/// <summary>
		/// Only one of the add and mix buttons, with its matching header object, is active at a
		/// time; Open switches them by the scene status.
		/// </summary>
		[SerializeField]
		private Button addButton;
		//キャラ係累ヘッダーへのポインタ
		[SerializeField]
		private GameObject mixBaseName;
		[SerializeField]
		private GameObject addBaseName;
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
		//親スキルのテキスト
		[SerializeField]
		private Text textBaseSkillName;
		[SerializeField]
		private Text textBaseSkillDescription;
		//親スキルのレアリティアイコンの画像
		[SerializeField]
		private Image imageBaseSkillRankIcon;
		//子スキルのテキスト
		[SerializeField]
		private Text textSkillName;
		[SerializeField]
		private Text textSkillDescription;

		//子スキルのレアリティアイコンの画像
		[SerializeField]
		private Image imageSkillRankIcon;

		//他の選択してるキャラと見た目変えたり、ステータス表示したりするキャラのid
		//SkillChangeCharacterSelectPanelの呼び元と合わす
		private int mst_character_id;

		// 魂入金額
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
			//シーンを取得
			SkillChangeScene scene = sceneScript.GetComponent<SkillChangeScene>();

			//資材キャラの情報を取る
			common.Character materialCharacter = new common.Character(CharacterDatabase.GetStatus(scene.materialCharacterId));


			//キャラのレベルと名前を表示する
			textMaterialName.text = materialCharacter.name + " Lv." + materialCharacter.level;

			//キャラのアイコンを設定する
			imageMaterialCharacter.sprite = AssetBundleKeeper.GetCharaIcon(materialCharacter);

			//継承するスキル情報を反映
			mst.mst_ClassSkill skill;
			// Stays 0 when the status is neither SelectAdd nor SelectMix; in that case the
			// subtitle and buttons are left as they were.
			int resultSkillId = 0;
			switch (scene.status)
			{
				//吸収
				case SkillChangeScene.Status.SelectAdd:
					// For an add, the result shown is the material's own skill; for a mix, it is
					// the precomputed resultSkillId.
					resultSkillId = scene.materialSkillId;

					subTitle.SetInformation(subTitleStrings[0]);

					mixButton.gameObject.SetActive(false);
					mixBaseName.SetActive(false);

					addButton.gameObject.SetActive(true);
					addBaseName.SetActive(true);
					break;

				//編纂
				case SkillChangeScene.Status.SelectMix:
					resultSkillId = scene.resultSkillId;

					subTitle.SetInformation(subTitleStrings[1]);

					mixButton.gameObject.SetActive(true);
					mixBaseName.SetActive(true);

					addButton.gameObject.SetActive(false);
					addBaseName.SetActive(false);
					break;
			}

			skill = CharacterDatabase.getMstClassSkillData(resultSkillId);

			//子スキルの名前、説明を表示する
			textSkillName.text = skill.name;
			textSkillDescription.text = skill.effect;

			//子スキルのレアリティアイコンを設定
			imageSkillRankIcon.sprite = scene.rarityIcons[skill.rank - 1];


			//成功率と金額を算出
			float probability = 0;
			// The cost row is looked up by this type number (3, or 4 once a base skill is
			// selected) and the material's rarity; that one row supplies both the coin cost and
			// the rate applied to the success percentage.
			int costType = 3;
			//編纂
			if (scene.baseSkillId != 0)
			{
				costType = 4;
			}
			mst.mst_CostRate costData = TempleDatabase.GetCostData (costType, materialCharacter.rare);

			//吸収スキル
			switch (scene.status)
			{
				// Adding replaces nothing, so the base skill area shows a placeholder with no
				// icon. The rank's percentage times the cost rate is scaled by 10, has 0.9 added
				// and is truncated: 45.23 gives 452.3 + 0.9 = 453.2, kept as 453.
				case SkillChangeScene.Status.SelectAdd:
					//写すスキルの無し
					textBaseSkillName.text = "なし";
					textBaseSkillDescription.text = string.Empty;

					//継承元のスキルのレアリティアイコンの画像を非表示
					imageBaseSkillRankIcon.gameObject.SetActive(false);

					//継承の成功率を所得
					mst.mst_SoulLearn soulLearnData = TempleDatabase.GetSoulLearnDataFromRank(skill.rank);

					//確率をパーセンテージにして四捨五入
					probability = (int)(soulLearnData.success_percent * costData.rate * 10 + 0.9f);

					break;

				// Mixing shows the base skill that is replaced; its rate comes from the ranks of
				// the base, material and result skills, then gets the same rate, scaling and
				// truncation as the add case.
				case SkillChangeScene.Status.SelectMix:
					//継承元のスキル名、スキルの効果を表示
					mst.mst_ClassSkill baseSkill = CharacterDatabase.getMstClassSkillData(scene.baseSkillId);

					textBaseSkillName.text = baseSkill.name;
					textBaseSkillDescription.text = baseSkill.effect;

					//継承元のスキルのレアリティアイコンの画像を設定
					imageBaseSkillRankIcon.gameObject.SetActive(true);
					imageBaseSkillRankIcon.sprite = scene.rarityIcons[baseSkill.rank - 1];

					//資材のスキル名
					mst.mst_ClassSkill materialSkill = CharacterDatabase.getMstClassSkillData(scene.materialSkillId);

					//編纂の成功率を取得
					float compositeSuccessPercent = TempleDatabase.GetCompositeSkillSuccessPercent(baseSkill.rank, materialSkill.rank, skill.rank);

					//確率をパーセンテージにして四捨五入
					probability = (int)(compositeSuccessPercent * costData.rate * 10f + 0.9f);
					break;
			}

			//確率を表示
			probability = probability / 10f;

			// After the division above, the value has one decimal, so 453 shows as 45.3; anything
			// over 100 is capped at 100.
			if (probability > 100)
			{
				probability = 100;
			}

			textProbability.text = probability + "%";

			//魂入に掛かるお金を算出して表示
			textCost.text = costData.cost.ToCommaFormat ();
			// OnClick_EnterButton compares the player's coins against needCost.
			needCost = costData.cost;

			//パネルを表示する
			gameObject.SetActive(true);


			//ベースキャラ(ガワ)の情報を取る
			character = new common.Character(CharacterDatabase.GetStatus(scene.baseCharacterId));


			//親キャラのレベルと名前を表示する
			textBaseName.text = character.name + " Lv." + character.level;

			//親キャラのアイコンを設定する
			imageBaseCharacter.sprite = AssetBundleKeeper.GetCharaIcon(character);

			// character is kept for SoulLearnCallback, which passes it to the result effect for
			// its icon.
			mst_character_id = character.mst_character_id;

		}


		/// <summary>
		/// Close this instance.
		/// </summary>
		public void Close()
		{
			gameObject.SetActive(false);
		}



		/// <summary>
		/// 継承ボタンをクリックした時.
		/// </summary>
		public void OnClick_EnterButton()
		{
			AudioManager.instance.PlayYes();

			//銭貨のチェック
			common.Player player = PlayerDatabase.GetPlayerData();

			// The coins are checked locally before any request; if they fall short, an error is
			// shown and the panel stays open.
			if (player.game_coin < needCost)
			{
				DialogManager.instance.modalDialog.ErrorMessage("銭貨が不足しています", string.Empty, false, null);
			}
			else
			{
				// This connecting dialog stays up until SoulLearnCallback closes it.
				DialogManager.instance.waitDialog.Connecting();

				SkillChangeScene scene = sceneScript.GetComponent<SkillChangeScene>();

				//まずAPIにアクセスしてデータを書き換える
				if (scene.baseSkillId == 0 && scene.materialSkillId != 0)
				{
					send.send_SoulLearn send = new send.send_SoulLearn
					(
						scene.baseCharacterId
						,scene.materialCharacterId
						,scene.materialSkillId
					);

					HttpManager.instance.Post(URL.SOUL_LEARN, send, SoulLearnCallback);
				}
				else
				{
					// The composite request sends the id of the master row that matches the base,
					// material and result skills, not the result skill id itself.
					int mstSkillId = TempleDatabase.GetCompositeSkillId(scene.baseSkillId, scene.materialSkillId, scene.resultSkillId);

					send.send_SoulComposite send = new send.send_SoulComposite
					(
						scene.baseCharacterId
						,scene.materialCharacterId
						,mstSkillId
					);

					// Both requests share SoulLearnCallback, so both replies are parsed as
					// response_SoulLearn.
					HttpManager.instance.Post(URL.SOUL_COMPOSITE, send, SoulLearnCallback);
				}
			}
		}



		/// <summary>
		/// 魂入終了のコールバック.
		/// </summary>
		/// <param name="json">bodyの中身を格納するメンバ</param>
		public void SoulLearnCallback(string json)
		{
			// Closed on every reply, including replies that then fail the check below.
			DialogManager.instance.waitDialog.Close();

			response.response_SoulLearn res;

			if(!ResponseHelper.CheckResponse(json, out res,  DialogManager.instance.modalDialog, false))
				return;
			
			SkillChangeScene scene = sceneScript.GetComponent<SkillChangeScene>();

			// The status is captured before the reset, so the effect can still choose the add or
			// mix wording after the scene returns to SelectBase.
			SkillChangeScene.Status nextPanelStatus = scene.status;

			//シーンの状態を親キャラ選択に戻す
			scene.status = SkillChangeScene.Status.SelectBase;

			//スキルの継承情報、デッキ情報をDBに登録
			if (!CharacterDatabase.SkillChange(res))
				DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);


			//演出
			DirectStage.Open(character,int.Parse(res.soul_result.status), nextPanelStatus, gameObject);
		}


		/// <summary>
		/// 戻るボタンをクリックした時.
		/// </summary>
		public void OnClick_ReturnButton()
		{
			AudioManager.instance.PlayNo();

			Close();
			// Going back reopens the skill select panel and leaves the scene's status and
			// selections unchanged.
			SkillChangeSkillSelectPanel skillSelectScript = skillSelectPanel.GetComponent<SkillChangeSkillSelectPanel>();
			skillSelectScript.Open();
		}

	}
}
