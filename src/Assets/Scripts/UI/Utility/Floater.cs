/*
 * Bobs the object up and down without end using iTween. Start records the local y, and each
 * MoveTo's oncomplete, sent by name, starts the opposite move, easing out on the way up and easing
 * in on the way down.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 浮遊アニメ (上下にふわふわ動かす)
/// iTween使用
/// </summary>
public class Floater : MonoBehaviour
{
	public float upTime = 1.0f;                     // 上がる時間
	public float downTime = 1.0f;                   // 下がる時間
	public float height = 8.0f;                     // 浮く高さ

	protected float orgY;

	// Use this for initialization
	void Start ()
	{
		// Read only once, so every cycle returns to exactly this y.
		orgY = gameObject.transform.localPosition.y;
		ActionToUp();
	}

	void OnDestroy ()
	{
		iTween.Stop(this.gameObject);
	}

	void ActionToUp()
	{
		Hashtable table = iTween.Hash ("y", orgY + height, "time", upTime, "islocal", true, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "OnCompleteToUp");
		iTween.MoveTo (this.gameObject, table);
	}
	void OnCompleteToUp()
	{
		ActionToDown ();
	}
	void ActionToDown()
	{
		Hashtable table = iTween.Hash ("y", orgY, "time", downTime, "islocal", true, "easetype", iTween.EaseType.easeInQuad, "oncomplete", "OnCompleteToDown");
		iTween.MoveTo (this.gameObject, table);
	}
	void OnCompleteToDown()
	{
		ActionToUp ();
	}
}
