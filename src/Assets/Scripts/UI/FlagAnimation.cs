/*
 * Flip-book animation for a flag Image. SetInformation picks one of three sprite arrays by flag
 * type and shows its first frame. AnimationStart then runs a coroutine that cycles the frames
 * every duration seconds until AnimationEnd stops it. With playOnAwake set, Start picks a random
 * type and interval itself.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FlagAnimation : MonoBehaviour
{
	[SerializeField]
	private bool playOnAwake = false;

	#region テスト実装 チームカラー
	[SerializeField][Header("Sprite")]
	private Sprite[] whiteFlagSprite;
	[SerializeField]
	private Sprite[] redFlagSprite;	
	[SerializeField]
	private Sprite[] blueFlagSprite;

	private Sprite[] SelectSprite;
	#endregion

	/// <summary>
	/// チームカラー種類ID
	/// </summary>
	public int FlagType { get; private set ; }

	/// <summary>
	/// アニメーションのパラパラ間隔
	/// </summary>
	public float duration { get; private set ;}

	// Use this for initialization
	void Start ()
	{
		if (!playOnAwake) {
			return;
		}
		// Integer Range excludes its upper bound, so the type is 0, 1 or 2; the interval is 0.05
		// to 0.15 seconds.
		SetInformation(UnityEngine.Random.Range(0, 3), UnityEngine.Random.Range(0.05f, 0.15f));
		AnimationStart ();
	}

	/// <summary>
	///旗の種類IDとアニメーション間隔のセット
	/// </summary>
	public void SetInformation (int flagType, float duration)
	{
		this.FlagType = flagType;
		this.duration = duration;
		SetFlagType ();
	}

	/// <summary>
	/// アニメーションの開始
	/// </summary>
	public  void AnimationStart ()
	{
		// Unity cannot start a coroutine on an inactive object, so the call is skipped.
		if (!gameObject.activeSelf) {
			return;
		}
		StartCoroutine (ExeFlagAnimation ());
	}

	/// <summary>
	/// アニメーションの終了
	/// </summary>
	public void AnimationEnd ()
	{
		// Stops every coroutine on this component, including loops started by repeated
		// AnimationStart calls.
		StopAllCoroutines ();
	}

	/// <summary>
	/// セットされた旗の種類から採用する画像を選択
	/// </summary>
	private void SetFlagType(){
		// 0 is white, 1 blue and 2 red; any other value falls back to white. The chosen array
		// needs at least one sprite.
		switch (FlagType) {
		case 0:
			SelectSprite = whiteFlagSprite;
			break;
		case 1:
			SelectSprite = blueFlagSprite;
			break;
		case 2:
			SelectSprite = redFlagSprite;
			break;
		default :
			SelectSprite = whiteFlagSprite;
			break;
		}

		//最初のセット画像をスプライトに入れる
		GetComponent<Image> ().sprite = SelectSprite [0];
	}

	/// <summary>
	/// パラパラアニメーションの処理
	/// </summary>
	private IEnumerator ExeFlagAnimation ()
{
		SetFlagType ();
		Image flag = GetComponent<Image> ();
		int count = 0;

		while (true) {
			flag.sprite = SelectSprite [count];
			count++;
			if (count >= SelectSprite.Length)
				count = 0;
			yield return new WaitForSeconds (duration);

		}
	}
		
		
}
