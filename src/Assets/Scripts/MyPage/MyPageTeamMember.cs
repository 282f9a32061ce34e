/*
 * Holds the image, name and leader-icon references for one team slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyPageTeamMember : MonoBehaviour {
	public Image chara;
	public Text charaName;
	public Image leaderIcon;
}
