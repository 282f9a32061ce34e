/*
 * A Toggle for a page indicator: a click runs the normal toggle behaviour, then tells the
 * ScrollRectSnap to jump to this indicator's index. Submit only toggles and logs, without moving
 * the page.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Indicator : Toggle
{
	#region SerializeField
	[SerializeField][Header("Inspector")]
	public int index;

	[SerializeField]
	private ScrollRectSnap scrollRectSnapX;
	#endregion
    
  #region Override
  public override void OnPointerClick (PointerEventData eventData){
    base.OnPointerClick (eventData);
    scrollRectSnapX.OnClick_SetPage(index);
  }
  public override void OnSubmit (BaseEventData eventData){
    base.OnSubmit (eventData);
    Debug.Log("OnSubmit");
  }
  #endregion  
}
