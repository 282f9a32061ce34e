/*
 * Starts the shop menu scene: it plays the shop BGM, runs the shared menu initialisation, sets the
 * title and fills the navigator. Sub-scene changes play the confirm sound before the scene name
 * goes to the game manager.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using common;
using util;

public class ShopScene : MonoBehaviour
{
    [SerializeField]
    private Navigator navigator;

    public SceneTitle sceneTitle;

    // Use this for initialization
    private void Start()
    {
        // BGMを再生
        MonoSingleton<AudioManager>.instance.PlayBGM("shop", 0.95f);

        MonoSingleton<GameManager>.instance.InitMenuScene();
        sceneTitle.SetInformation("職人町");
        SetNavigator();
    }

    // サブルームに遷移する
    public void ChangeSubScene(string sceneName)
    {
        MonoSingleton<AudioManager>.instance.PlayYes();
        MonoSingleton<GameManager>.instance.ChangeSubScene(sceneName);
    }

    private void SetNavigator()
    {
        navigator.SetInformation();
    }
}
