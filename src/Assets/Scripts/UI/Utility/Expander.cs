/*
 * Pulses the GameObject's local X and Y scale with iTween in a loop of grow, hold, shrink, hold,
 * with each phase's oncomplete message starting the next. Target scales are multiples of the scale
 * read in Start, and Z is never touched.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 伸縮アニメ
/// iTween使用
/// </summary>
public class Expander : MonoBehaviour
{
	public enum Sequence
	{
		ToBig,      // 大きくする
		WaitBig,    // 少し待つ
		ToSmall,    // 小さくする
		WaitSmall,  // 少し待つ
	}
	public Sequence startSequence;                  // 最初のアニメーション
	public float bigTime = 0.2f;                    // Big時間
	public float bigWaitTime;                       // Big時間
	public float smallTime = 0.2f;                  // Small時間
	public float smallWaitTime;                     // Small時間
	public float scaleMax = 1.2f;                   // 使用するスケールの最大数
	public float scaleMin = 1.0f;                   // 使用するスケールの最小数

	protected Transform target;
	protected float orgScaleX;
	protected float orgScaleY;
	
	// Use this for initialization
	void Start ()
	{
		target = this.gameObject.transform;
		// Captured once, so scaleMax and scaleMin act as ratios of the starting scale: with an
		// original X of 2 and scaleMax 1.2, the object grows to 2.4.
		orgScaleX = gameObject.transform.localScale.x;
		orgScaleY = gameObject.transform.localScale.y;

		if (startSequence == Sequence.ToBig)
		{
			ActionToBig();
		}
		else if (startSequence == Sequence.WaitBig)
		{
			ActionWaitBig();	
		}
		else if (startSequence == Sequence.ToSmall)
		{
			ActionToSmall();	
		}
		else if (startSequence == Sequence.WaitSmall)
		{
			ActionWaitSmall();	
		}
	}

	void OnDestroy ()
	{
		// Stops pending tweens so their oncomplete messages cannot start another phase on a
		// destroyed object.
		iTween.Stop(this.gameObject);
	}

	void ActionToBig()
	{
		Hashtable table = iTween.Hash ("x", scaleMax * orgScaleX, "y", scaleMax * orgScaleY, "time", bigTime, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", "OnCompleteToBig");
		iTween.ScaleTo (this.gameObject, table);
	}
	void OnCompleteToBig()
	{
		ActionWaitBig ();
	}
	void ActionWaitBig()
	{
		// A zero hold skips straight to the next phase instead of starting an empty tween.
		if (bigWaitTime == 0)
		{
			ActionToSmall ();
			return;
		}
		// Scaling to the size already reached turns the tween into a pure timer for the hold.
		Hashtable table = iTween.Hash ("x", scaleMax * orgScaleX, "y", scaleMax * orgScaleY, "time", bigWaitTime, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", "OnCompleteWaitBig");
		iTween.ScaleTo (this.gameObject, table);
	}
	void OnCompleteWaitBig()
	{
		ActionToSmall ();
	}
	void ActionToSmall()
	{
		Hashtable table = iTween.Hash ("x", scaleMin * orgScaleX, "y", scaleMin * orgScaleY, "time", smallTime, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", "OnCompleteToSmall");
		iTween.ScaleTo (this.gameObject, table);
	}
	void OnCompleteToSmall()
	{
		ActionWaitSmall ();
	}
	void ActionWaitSmall()
	{
		// Same zero-hold shortcut as ActionWaitBig, leading back to ActionToBig.
		if (smallWaitTime == 0)
		{
			ActionToBig ();
			return;
		}
		Hashtable table = iTween.Hash ("x", scaleMin * orgScaleX, "y", scaleMin * orgScaleY, "time", smallWaitTime, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", "OnCompleteWaitSmall");
		iTween.ScaleTo (this.gameObject, table);
	}
	void OnCompleteWaitSmall()
	{
		ActionToBig ();
	}
}
