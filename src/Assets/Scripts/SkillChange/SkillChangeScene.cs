using UnityEngine;
using util;

/// <summary>
/// SkillChange共通のシーン.
/// </summary>
public class SkillChangeScene : MonoBehaviour
{
	//レアリティのアイコン
	[SerializeField]
	public Sprite[] rarityIcons;

	//現在のサブシーンの読み込み状況
	public Status status;

	/// <summary>
	/// Status
	/// </summary>
	public enum Status
	{
		SelectBase,		// 親キャラ選択
		SelectAdd,		// 継承キャラ選択
		SelectDelete,	// 忘却対象選択
		SelectMix,		// 編纂対象選択
		SelectMax,
		/// <summary>
		/// None has the same value as SelectBase, so a check for either one matches both.
		/// </summary>
		None = SelectBase	// 親キャラのスキル一覧
	}


	//実際に親キャラとして選択したキャラクターのid
	public long baseCharacterId { get; private set; }
	//実際に資材として選択したキャラクターのid
	public long materialCharacterId { get; private set; }
	//スキル反映元のスキルのid
	public int baseSkillId { get; private set; }
	//実際に資材として選択したスキルのid
	public int materialSkillId { get; private set; }
	//編纂結果のスキルのid
	public int resultSkillId { get; private set; }


	/// <summary>
	/// Each start resets the flow to base character selection.
	/// </summary>
	private void Start()
	{

		//ボトムメニューすべて表示
		GameManager.instance.InitMenuScene();
		//シーンの状態を初期化
		status = Status.SelectBase;
	}

	// 親キャラのidを選択させる
	public void SelectBaseCharacterId(long id)
	{
		baseCharacterId = id;
	}

	// 資材キャラのidを選択させる
	public void SelectMaterialCharacterId(long id)
	{
		materialCharacterId = id;
	}

	// 親スキルのidを選択させる
	public void SelectBaseSkillId(int id)
	{
		baseSkillId = id;
	}

	// 資材スキルのidを選択させる
	public void SelectMaterialSkillId(int id)
	{
		materialSkillId = id;
	}

	// 編纂結果スキルのidを選択させる
	public void SelectResultSkillId(int id)
	{
		resultSkillId = id;
	}


	/// <summary>
	/// サブシーンの切り替え.
	/// </summary>
	/// <param name="nextScene">Next scene.</param>
	public void ChangeSubScene(string nextScene)
	{
		GameManager.instance.ChangeSubScene(nextScene);
	}
}
