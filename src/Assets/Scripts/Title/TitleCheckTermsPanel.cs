/*
 * Shows the terms check dialog with a scale animation and opens the agreement page in a web view.
 * Close deactivates the panel only after the closing tween finishes and calls OnCompleteClose.
 */
using UnityEngine;
using System.Collections;
using Dialog;
using def;

public class TitleCheckTermsPanel : MonoBehaviour {
    [SerializeField]
    private GameObject frame;

    [SerializeField]
    private WebViewDialog webViewDialog;

    public void Open()
    {
        gameObject.SetActive(true);

        // ダイアログアニメーション
        frame.transform.localScale = new Vector3(0, 0, 0);
        // Stopping first cancels any running open or close tween on the frame, so the new one
        // starts from scale zero.
        iTween.Stop(frame);
        iTween.ScaleTo(frame, GameSystem.OPEN_ANIME_HASH);
    }

    public void Close()
    {
        // ダイアログアニメーション
        System.Collections.Hashtable hash = GameSystem.CLOSE_ANIME_HASH.Clone() as System.Collections.Hashtable;
        // The shared close settings are cloned, so these callback keys go into the copy and not
        // into the shared table.
        hash.Add("oncompletetarget", gameObject);
        // iTween finds OnCompleteClose by this name, so renaming that method stops the panel from
        // deactivating.
        hash.Add("oncomplete", "OnCompleteClose");
        iTween.Stop(frame);
        iTween.ScaleTo(frame, hash);
    }

    public void OnClick_OpenTerms()
    {
        util.MonoSingleton<AudioManager>.instance.PlayYes();

        webViewDialog.Open(URL.AGREEMENT);
    }

    public void OnClick_No()
    {
        util.MonoSingleton<AudioManager>.instance.PlayNo();
        Close();
    }

    void OnCompleteClose()
    {
        gameObject.SetActive(false);
    }
}
