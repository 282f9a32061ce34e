/*
 * Makes the Image on the same GameObject pulse its alpha forever through four phases: fade to
 * alphaMax, hold, fade to alphaMin, hold, then repeat. Each phase starts an iTween value tween
 * whose oncomplete message names the method that starts the next phase. OnUpdate writes every
 * tweened value into the Image's alpha.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// UGUI点滅アニメ
/// </summary>
public class BlinkerUGUI : MonoBehaviour
{ 
    // 最初のアニメーション
	public enum Sequence
	{
        ToIn,       // 最大アルファほうへ
        WaitIn,     // 少し待つ
        ToOut,      // 最小アルファほうへ
        WaitOut,    // 少し待つ
	}

    public Sequence startSequence;                  // 最初のアニメーション
	public float inTime = 1.0f;                       // InOut時間
	/// <summary>
	/// Seconds the alpha holds at alphaMax after fading in.
	/// </summary>
	public float inWaitTime = 0.2f;                   // InOut時間
	public float outTime = 1.0f;                      // InOut時間
	/// <summary>
	/// Seconds the alpha holds at alphaMin; defaults to zero.
	/// </summary>
	public float outWaitTime;                       // InOut時間
	public float alphaMax = 1.0f;                     // 使用するアルファの最大数
	public float alphaMin;                          // 使用するアルファの最小数

    protected Image target;
	protected float currentAlpha;
    protected Sequence currentSequence;

	// Use this for initialization
	void Start ()
	{
		target = GetComponent<Image> ();

        // currentAlpha is set to the value the chosen phase starts from before its first SetColor.
        if (this.startSequence == Sequence.ToIn)
		{
			currentAlpha = alphaMin;
			ActionToIn ();
        }
        else if (this.startSequence == Sequence.WaitIn)
        {
            currentAlpha = alphaMax;
            ActionWaitIn();
        }
        else if (this.startSequence == Sequence.ToOut)
        {
            currentAlpha = alphaMax;
            ActionToOut();
        }
        else if (this.startSequence == Sequence.WaitOut)
        {
            currentAlpha = alphaMin;
            ActionWaitOut();
        }
	}

    void OnDestroy ()
    {
        // Stops this object's tweens so no oncomplete message chains into a new phase on a
        // destroyed object.
        iTween.Stop(this.gameObject);
    }

	void ActionToIn()
	{
		SetColor ();

		Hashtable table = iTween.Hash ("from", currentAlpha, "to", alphaMax, "time", inTime, "onupdate", "OnUpdate", "oncomplete", "OnCompleteToIn");
		iTween.ValueTo (this.gameObject, table);
	}
	void OnUpdate(float value)
	{
		currentAlpha = value;
		SetColor ();
	}
	void OnCompleteToIn()
	{
        ActionWaitIn ();
	}
	void ActionWaitIn()
	{
        SetColor ();

		// Tweening from alphaMax to alphaMax keeps the alpha fixed while the tween's duration acts
		// as the hold timer.
		Hashtable table = iTween.Hash ("from", alphaMax, "to", alphaMax
			, "time", inWaitTime, "onupdate", "OnUpdate", "oncomplete", "OnCompleteWaitIn");
		iTween.ValueTo (this.gameObject, table);
	}
	void OnCompleteWaitIn()
	{
        ActionToOut ();
	}
	void ActionToOut()
	{
        SetColor ();

		// Unlike ActionToIn, this fade always starts at alphaMax rather than at currentAlpha.
		Hashtable table = iTween.Hash ("from", alphaMax, "to", alphaMin, "time", outTime, "onupdate", "OnUpdate", "oncomplete", "OnCompleteToOut");
		iTween.ValueTo (this.gameObject, table);
	}
	void OnCompleteToOut()
	{
        ActionWaitOut ();
	}

	void ActionWaitOut()
	{
        SetColor ();

		Hashtable table = iTween.Hash ("from", alphaMin, "to", alphaMin, "time", outWaitTime, "onupdate", "OnUpdate", "oncomplete", "OnCompleteWaitOut");
		iTween.ValueTo (this.gameObject, table);
	}
	void OnCompleteWaitOut()
	{
		ActionToIn ();
	}

	void SetColor()
	{
		Color orgColor = target.color;
		target.color = new Color (orgColor.r, orgColor.g, orgColor.b, 1f * currentAlpha);
	}
}
