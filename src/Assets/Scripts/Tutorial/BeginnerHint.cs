/*
 * Holds the tutorial step names and the shared subProgress counter that MenuManager reads and
 * writes while guiding the player between tabs.
 */
using UnityEngine;

public class BeginnerHint : MonoBehaviour
{

	/// <summary>
	/// Members number consecutively from 0, so quest_2_list is 12.
	/// </summary>
	public enum BeginnerHintProgress
	{
		quest_1 = 0,
		quest_1_list,
		quest_1_order,
		mypage_1 ,
		mypage_1_party,
		mypage_1_sortie,
		battlefield_1_tokai,
		battlefield_1_kofu,
		battlefield_1_sortie,
		mypage_2,
		mypage_2_party,
		quest_2,
		quest_2_list,
		
	}

	// PlayerPrefsHelper.BeginnerHintProgress の値
	public enum Progress
	{
		Set = 2,			// 部隊を準備しましょう
		SortieButton = 3,	// 出陣しましょう
	}

	/// <summary>
	/// The same step names as the enum, grouped into three newline-separated runs.
	/// </summary>
	private static string TERMS = "quest_1,quest_1_list,quest_1_order\n" 
		+ "mypage_1,mypage_1_party,mypage_1_sortie,battlefield_1_tokai,battlefield_1_kofu,battlefield_1_sortie\n" 
		+ "mypage_2,mypage_2_party,quest_2,quest_2_list"
		;


	/// <summary>
	/// Static, so it is shared across all instances and scenes. MenuManager sets it to 0 when the
	/// player leaves the hinted tab and increments it on arrival.
	/// </summary>
	public static int subProgress;

}
