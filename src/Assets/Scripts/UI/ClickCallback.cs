/*
 * Forwards a pointer click on this UI object to one Action set by SetCallback; with none set,
 * clicks are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;

public class ClickCallback : MonoBehaviour, IPointerClickHandler {

	private Action callback;

	/// <summary>
	/// A later call replaces the earlier action.
	/// </summary>
	public void SetCallback(Action callback){
		this.callback = callback;
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if (callback != null)
			callback ();
	}
}
