/*
 * Panel that shows one or two lines of text and an image downloaded by name, and runs a stored
 * action when its start button is clicked. Both SetInformation overloads activate the panel and
 * start the download coroutine. The coroutine turns the downloaded texture into a sprite and
 * clears GameManager's isChangeSceneBusy flag, whether the download succeeds or fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using util;
using UnityEngine.UI;

public class ContinuationPanel : MonoBehaviour
{
    //-----------------------------------------
    //	Inspectors
    //-----------------------------------------
    [Header("Inspectors")]
    [SerializeField]
    private Image image;

    [SerializeField]
    private Text message;

    [SerializeField]
    private Text message2;

    //-----------------------------------------
    //	Private field
    //-----------------------------------------
    private Action callback;

    void Start()
    {
    }

    /// <summary>
    /// Leaves message2 with whatever text it had before.
    /// </summary>
    public void SetInformation(string message, string image_name, Action callback)
    {
        this.gameObject.SetActive(true);
        this.message.text = message;
        this.callback = callback;
        StartCoroutine(SetImage(image_name));
    }

    public void SetInformation(string message, string message2, string image_name, Action callback)
    {
        this.gameObject.SetActive(true);
        this.message.text = message;
        this.message2.text = message2;
        this.callback = callback;
        StartCoroutine(SetImage(image_name));
    }

    /// <summary>
    /// Waits for the download. On error it logs the error and keeps the current image. On success
    /// it builds a full-texture sprite with a centered pivot at 100 pixels per unit.
    /// </summary>
    private IEnumerator SetImage(string image_name)
    {
        string url = URL.GetContinueImagePath(image_name);
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (www.error != null)
            {
                Debug.Log(www.error);
                // The busy flag is cleared on the error path too, so a failed image download does
                // not block later scene changes.
                MonoSingleton<GameManager>.instance.isChangeSceneBusy = false;
                yield break;
            }

            Texture2D texture = www.texture;
            Sprite sprite = Sprite.Create(texture,
            new Rect(0, 0, texture.width, texture.height),
            new Vector2(0.5f, 0.5f), 100f);
            image.enabled = true;
            image.sprite = sprite;
        }
        MonoSingleton<GameManager>.instance.isChangeSceneBusy = false;
    }

    /// <summary>
    /// Plays the confirm sound, then runs the action given to SetInformation, if there is one.
    /// </summary>
    public void OnClick_StratButton()
    {
        MonoSingleton<AudioManager>.instance.PlayYes();
        if (callback != null) callback();
    }
}
