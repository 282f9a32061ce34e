/*
 * Sets up the enchant menu scene by running the game manager's menu initialisation and setting the
 * title, and passes sub-scene changes on to the game manager.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using common;
using util;

public class EnchantScene : MonoBehaviour
{
    public SceneTitle sceneTitle;

    // Use this for initialization
    void Start()
    {
        MonoSingleton<GameManager>.instance.InitMenuScene();
        sceneTitle.SetInformation("改良");
    }

    // サブルームに遷移する
    public void ChangeSubScene(string sceneName)
    {
        MonoSingleton<GameManager>.instance.ChangeSubScene(sceneName);
    }
}
