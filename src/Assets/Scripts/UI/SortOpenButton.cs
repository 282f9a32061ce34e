/*
 * Opens a sort dialog with the preset chosen in sortPresent. A non-empty name from the dialog
 * becomes the label text and goes to the callback set by Init. setEnable switches the button's
 * interactivity and the label's visibility together.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Dialog;

public class SortOpenButton : MonoBehaviour {

	[SerializeField][Header ("Settings")]
	private def.SortPreset sortPresent;
	[SerializeField][Header ("Inspectors")]
	private  Text label;
	[SerializeField]
    private SortDialog sortDialog;
    private Action<string> callback;
    void Start () {
		
	}

    // Initのセットした後に呼びます
    // ソートゴグルに設定したいコールバックを設定する
    public void Init(string buttonName , Action<string> callback)
    {
        this.label.text = buttonName;
        this.callback = callback;
    }

    public void OnClick_SortOpenButton()
    {
        AudioManager.instance.PlayYes();

        // The dialog reports the chosen name to OnCloseSortDialog.
        this.sortDialog.Open(def.GameSystem.GetSortPreset(this.sortPresent), this.OnCloseSortDialog);
    }



    void OnCloseSortDialog(string buttonName)
    {
        // A null or empty name leaves the label and callback untouched.
        if (string.IsNullOrEmpty(buttonName)) return;

        this.label.text = buttonName;
        if (this.callback != null)
        {
            this.callback(buttonName);
        }
    }


	public  void changeSortPreset(def.SortPreset sortPreset){
		this.sortPresent = sortPreset;
	}

	public void setEnable(bool enable){
		GetComponent<Button>().interactable = enable;
		label.gameObject.SetActive(enable);
	}
}
