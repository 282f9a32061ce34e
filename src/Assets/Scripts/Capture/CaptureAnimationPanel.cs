/*
 * Drives the recruiting animation. AnimationEnd, called at the animation's end frame, shows the
 * select panel. setFadeout stores a message and callback and sets the "change" parameter to 2 on
 * success or 1 on failure. AnimationFadeoutEnd, called later by the animation, shows the message
 * in a modal dialog that gets the callback. animator is fetched in Start, so setFadeout needs
 * Start to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using common;
using response;
using util;

/// <summary>
/// 勧誘
/// </summary>
public class CaptureAnimationPanel : MonoBehaviour
{
	[SerializeField] GameObject selectPanel;

	Animator animator;

    Action<int> callbackFadeout;
	string fadeoutMessage;

	// Use this for initialization
	void Start () 
	{
		animator = this.GetComponent<Animator>();
	}

	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// AnimationFrame:AnimationEnd
	/// </summary>
	public void AnimationEnd(){
		selectPanel.gameObject.SetActive (true);
	}

	public void setFadeout(bool isSuccess, string message, Action<int> callback){
		this.fadeoutMessage = message;
		this.callbackFadeout = callback;

		if (isSuccess) {
			animator.SetInteger("change", 2);	
		} else {
			animator.SetInteger("change", 1);	
		}
	}

	public void AnimationFadeoutEnd(){
		DialogManager.instance.modalDialog.Message(fadeoutMessage, null, callbackFadeout);
    }
}
