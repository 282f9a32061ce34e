/*
 * Lists the characters that can serve as material for the current operation and passes the chosen
 * one on. Refresh sets the subtitle by status and rebuilds the list. CreateCharaList filters all
 * characters, creates one cell per character that passes, subscribes to its click, and applies the
 * saved sort. A click stores the id in SkillChangeScene, then opens the forget confirmation or the
 * skill selection. Click listeners are removed before each rebuild and on destroy, and returning
 * from the "Status" scene rebuilds the list so lock marks stay current.
 */
using mst;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using util;

namespace SkillChange
{

	/// <summary>
	/// 資材キャラ選択パネル.
	/// </summary>
	public class SkillChangeMaterialCharacterSelectPanel : MonoBehaviour
	{
		//パネルのタイトルに表示する文言
		[Header("Inspector")]
		[SerializeField]
		private string[] subTitleStrings;	//[0]吸収素材選択 [1]編纂素材選択 [2]忘却対象選択
		//サブタイトルコンポーネント
		[SerializeField]
		private SubTitle subTitle;
		//キャラ一覧のスクロールバーオブジェクト
		[SerializeField]
		private ScrollRect scrollRect;
		/// <summary>
		/// Opens the sort dialog; its choice comes back through OnCloseSortDialog.
		/// </summary>
		[SerializeField]
		private SortOpenButton sortOpenButton;
		//対象オブジェクトがいない場合の表示
		[SerializeField]
		private GameObject notRequiredText;

		/// <summary>
		/// Forget goes to deleteConfirmPanel; add and mix go to skillSelectPanel.
		/// </summary>
		[Header("Panel")]
		[SerializeField]
		private SkillChangeScene skillChangeScene;
		//継承先親キャラ選択パネルへのポインタ
		[SerializeField]
		private SkillChangeCharacterSelectPanel characterSelectPanel;
		//スキル選択パネルへのポインタ
		[SerializeField]
		private SkillChangeSkillSelectPanel skillSelectPanel;
		//忘却確認パネルへのポインタ
		[SerializeField]
		private SkillChangeDeleteConfirmPanel deleteConfirmPanel;

		/// <summary>
		/// Cloned once per listed character under the scroll content.
		/// </summary>
		[Header("Prefab")]
		//キャラカードのプレハブゲームオブジェクト
		[SerializeField]
		private CharacterCellButton characterCellButtonPrefab;

		//生成したキャラ一覧
		private List<CharacterCellButton> characterCellButtons = new List<CharacterCellButton>();


		// Use this for initialization
		private void Start()
		{
			// The sort button starts from the key saved by ExecSort on an earlier visit.
			sortOpenButton.Init(PlayerPrefsHelper.SortCharaSkillDonor, OnCloseSortDialog);
			Refresh();
		}

		/// <summary>
		/// シーンが再開された時.
		/// </summary>
		/// <param name="prevScene">Previous scene.</param>
		private void OnSceneResume(string prevScene)
		{
			//キャラステータスより戻ってきたとき
			if (prevScene == "Status")
			{
				// Rebuilding the whole list is how changed lock states become visible.
				RefreshLock();
			}
		}

		/// <summary>
		/// パネルを開いた時.
		/// </summary>
		public void Refresh()
		{
			//タイトルの文字を入れる
			if (skillChangeScene.status == SkillChangeScene.Status.SelectDelete)
			{
				subTitle.SetInformation(subTitleStrings[2]);
			}
			else if (skillChangeScene.status == SkillChangeScene.Status.SelectMix)
			{
				subTitle.SetInformation(subTitleStrings[1]);
			}
			else
			{
				subTitle.SetInformation(subTitleStrings[0]);
			}

			//リセットして再生成
			RemoveListeners();
			// Listeners come off first; the old cells themselves are destroyed inside
			// CreateCharaList.
			characterCellButtons.Clear();
			CreateCharaList();
		}

		/// <summary>
		/// ロック表示の更新.
		/// </summary>
		private void RefreshLock()
		{
			//リセットして再生成
			RemoveListeners();
			characterCellButtons.Clear();
			CreateCharaList();
		}

		//================================================================================
		// ライフサイクル
		//================================================================================
		private void OnEnable()
		{
			// The handler is subscribed only while the panel is enabled, so a resume while hidden
			// is ignored.
			GameManager.instance.OnSceneResume += OnSceneResume;
		}

		private void OnDisable()
		{
			GameManager.instance.OnSceneResume -= OnSceneResume;
		}

		private void OnDestroy()
		{
			RemoveListeners();
		}

		/// <summary>
		/// キャラリストの生成.
		/// </summary>
		private void CreateCharaList()
		{
			//キャラ一覧を削除
			scrollRect.content.DestroyChildren();

			//編成中のキャラを取得
			Dictionary<long, int> parties = PartyDatabase.GetAllPartyMembers ();

			//キャラクター一覧作成
			List<common.Character> characters = CharacterDatabase.GetCharacters();

			// Stays null for SelectDelete and any status other than add or mix, which turns off
			// the eligibility filter below.
			List<long> enableCharacterList = null;

			switch (skillChangeScene.status)
			{
				case SkillChangeScene.Status.SelectAdd:
					enableCharacterList = getEnableAddCharacterList(skillChangeScene.baseCharacterId);
					break;
				case SkillChangeScene.Status.SelectMix:
					enableCharacterList = getEnableCompositeCharacterList(skillChangeScene.baseCharacterId, skillChangeScene.baseSkillId);
					break;
			}

			int necessaryCount = 0;
			//生成したキャラをループ
			for (int i = 0; i < characters.Count; i++)
			{
				common.Character character = characters[i];

				//親キャラは無視
				if (character.id == skillChangeScene.baseCharacterId)
				{
					continue;
				}

				//呪い状態以上は除外
				if (character.abnormal_condition != "0000000000000000")
				{
					continue;
				}

				//死亡していたら除外
				if (character.dead_flg != 0)
				{
					continue;
				}

				//編成中のキャラは除外
				if (parties.ContainsKey(character.id))
				{
					continue;
				}

				//素材にしないキャラを弾く
				if (enableCharacterList != null && !enableCharacterList.Contains(character.id))
				{
					continue;
				}

				// Counts the cells created; zero shows notRequiredText.
				necessaryCount++;

				//キャラカードのクローンを子オブジェクトにする
				CharacterCellButton cell = scrollRect.content.InstantiateChild<CharacterCellButton>(characterCellButtonPrefab.gameObject, string.Empty);

				//キャラカードのリストへ格納
				characterCellButtons.Add(cell);

				//キャラ情報をリストのボタンに格納
				cell.SetInformation(character, false, -1, character.IsLock);

				//キャラのリストボタンクリックでイベント発生
				cell.OnClickCharacterCell += OnClick_MaterialCharacterSelectButton;
			}


			//前回開いた時のソートを行う
			ExecSort(PlayerPrefsHelper.SortCharaSkillDonor);

			//対象オブジェクトがいない場合の表示
			notRequiredText.SetActive(necessaryCount == 0);

		}

		//================================================================================
		// リスナー
		//================================================================================
		/// <summary>
		/// リスナー除去.
		/// </summary>
		private void RemoveListeners()
		{
			for (int i = 0; i < characterCellButtons.Count; i++)
			{
				// A destroyed Unity object compares as false, so entries whose cell is already
				// gone are skipped.
				if (!characterCellButtons[i])
				{
					continue;
				}
				characterCellButtons[i].OnClickCharacterCell -= OnClick_MaterialCharacterSelectButton;
			}
		}


		/// <summary>
		/// キャラカードをクリックした時.
		/// </summary>
		/// <param name="characterId">Character identifier.</param>
		public void OnClick_MaterialCharacterSelectButton(long characterId)
		{
			AudioManager.instance.PlayYes();

			//資材キャラを入れる
			skillChangeScene.SelectMaterialCharacterId(characterId);

			// The panel closes before the next one opens, using the status that is current at the
			// click.
			Close();

			//次に開くパネルの初期表示
			switch (skillChangeScene.status)
			{
				//忘却
				case SkillChangeScene.Status.SelectDelete:
					deleteConfirmPanel.Open();
					break;

				//継承
				default:
					skillSelectPanel.Open();
					break;
			}

		}






		//================================================================================
		// ボタンイベント
		//================================================================================
		/// <summary>
		/// Open this instance.
		/// </summary>
		public void Open()
		{
			Refresh();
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
		/// 戻るボタンをクリックした時.
		/// </summary>
		public void OnClick_ReturnButon()
		{
			AudioManager.instance.PlayNo();

			//前の画面に戻る
			Close();

			// Going back resets the status to SelectBase before the skill selection reopens.
			skillChangeScene.status = SkillChangeScene.Status.SelectBase;
			skillSelectPanel.Open();
		}

		/// <returns>The enable add character list.</returns>
		/// <param name="baseCharacterId">Base character identifier.</param>
		private List<long> getEnableAddCharacterList(long baseCharacterId)
		{
			// A unit is eligible when at least one of its ten skill ids is not among the base
			// character's. Example: base [5,7,0,…], unit [5,9,0,…] – at slot 2, 9 is not owned, so
			// its stack id is added once and the loop breaks.
			List<long> enableCharacterList = new List<long>();

			List<int> ownSkillList = new List<int> ();
			trn.trn_PlayerUnit baseCharacter = CharacterDatabase.GetPlayerUnitData (baseCharacterId);
			ownSkillList.Add (baseCharacter.skill_1);
			ownSkillList.Add (baseCharacter.skill_2);
			ownSkillList.Add (baseCharacter.skill_3);
			ownSkillList.Add (baseCharacter.skill_4);
			ownSkillList.Add (baseCharacter.skill_5);
			ownSkillList.Add (baseCharacter.skill_6);
			ownSkillList.Add (baseCharacter.skill_7);
			ownSkillList.Add (baseCharacter.skill_8);
			ownSkillList.Add (baseCharacter.skill_9);
			ownSkillList.Add (baseCharacter.skill_10);

			DataTable playerUnitList = CharacterDatabase.GetPlayerUnitDataAll();
			foreach (DataRow playerUnit in playerUnitList.Rows)
			{
				for (int i = 1; i <= 10; i++)
				{
					string key = "skill_" + i;
					int skillId = int.Parse (playerUnit [key].ToString ());
					if (!ownSkillList.Contains(skillId))
					{
						// The stack id is parsed as int and widened to long to match character.id.
						enableCharacterList.Add (int.Parse (playerUnit ["trn_character_stack_id"].ToString()));
						break;
					}
				}
			}

			return enableCharacterList;
		}

		/// <returns>The enable composite character list.</returns>
		/// <param name="baseCharacterId">Base character identifier.</param>
		/// <param name="baseSkillId">Base skill identifier.</param>
		private List<long> getEnableCompositeCharacterList(long baseCharacterId, int baseSkillId)
		{
			List<long> enableCharacterList = new List<long>();

			List<int> ownSkillList = new List<int>();
			trn.trn_PlayerUnit baseCharacter = CharacterDatabase.GetPlayerUnitData (baseCharacterId);
			ownSkillList.Add (baseCharacter.skill_1);
			ownSkillList.Add (baseCharacter.skill_2);
			ownSkillList.Add (baseCharacter.skill_3);
			ownSkillList.Add (baseCharacter.skill_4);
			ownSkillList.Add (baseCharacter.skill_5);
			ownSkillList.Add (baseCharacter.skill_6);
			ownSkillList.Add (baseCharacter.skill_7);
			ownSkillList.Add (baseCharacter.skill_8);
			ownSkillList.Add (baseCharacter.skill_9);
			ownSkillList.Add (baseCharacter.skill_10);

			// Composite rows for the base skill whose result the base already owns are skipped.
			// Example: base owns 30, rows (12→30) and (14→31) leave material 14, so any unit
			// holding skill 14 in a slot becomes eligible.
			List<mst.mst_CompositeSkill> compositeList = TempleDatabase.GetCompositeSkillList (baseSkillId);
			List<int> enableMaterialList = new List<int> ();
			foreach (mst.mst_CompositeSkill data in compositeList)
			{
				if (ownSkillList.Contains (data.result_skill_id))
				{
					continue;
				}
				enableMaterialList.Add (data.material_skill_id);
			}

			DataTable playerUnitList = CharacterDatabase.GetPlayerUnitDataAll();
			foreach (DataRow playerUnit in playerUnitList.Rows)
			{
				for (int i = 1; i <= 10; i++)
				{
					string key = "skill_" + i;
					int skillId = int.Parse(playerUnit[key].ToString ());
					if (enableMaterialList.Contains(skillId))
					{
						enableCharacterList.Add (int.Parse (playerUnit ["trn_character_stack_id"].ToString()));
						break;
					}
				}
			}

			return enableCharacterList;
		}

		//================================================================================
		// ソート
		//================================================================================
		/// <summary>
		/// ソートダイアログを閉じた時.
		/// </summary>
		/// <param name="buttonName">Button name.</param>
		private void OnCloseSortDialog(string buttonName)
		{
			ExecSort(buttonName);
		}

		/// <summary>
		/// ソート実行.
		/// </summary>
		/// <param name="buttonName">Button name.</param>
		private void ExecSort(string buttonName)
		{
			// The key is saved first, so the next CreateCharaList and the sort button reuse it.
			PlayerPrefsHelper.SortCharaSkillDonor = buttonName;

			List<CharacterCellButton> list = new List<CharacterCellButton>();
			// The database returns ids in sorted order, and each is matched to a cell; cells with
			// no matching id are left out of the new list.
			foreach (long id in CharacterDatabase.GetCharacters(buttonName))
			{
				CharacterCellButton button = SearchCharacterCellButton(id);
				if (button)
				{
					list.Add(button);
				}
			}

			characterCellButtons.Clear();
			characterCellButtons = list;
			for (int i = 0; i < characterCellButtons.Count; i++)
			{
				characterCellButtons[i].SetSort(buttonName);
				// Cells take sibling indexes from 1 upward in sorted order, so the on-screen order
				// follows the list.
				characterCellButtons[i].transform.SetSiblingIndex(i + 1);
			}
		}

		/// <summary>
		/// IDよりキャラカードを検索.
		/// </summary>
		/// <returns>The character cell button.</returns>
		/// <param name="id">Identifier.</param>
		private CharacterCellButton SearchCharacterCellButton(long id)
		{
			// A linear search that returns null when no cell holds the id; ExecSort runs it once
			// per returned id.
			for (int i = 0; i < characterCellButtons.Count; i++)
			{
				if (characterCellButtons[i].GetCharacter.id == id)
				{
					return characterCellButtons[i];
				}
			}

			return null;
		}

	}
}
