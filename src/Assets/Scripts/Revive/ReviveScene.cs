/*
 * Sets up the menu scene through GameManager on Awake and sends the return button, with its sound,
 * to the Temple sub-scene.
 */
using UnityEngine;
using util;

public class ReviveScene : MonoBehaviour
{
    void Awake()
    {
        MonoSingleton<GameManager>.instance.InitMenuScene();
    }

    /// <summary>
    /// サブシーンへ遷移
    /// </summary>
    public void ChangeSubScene(string sceneName)
    {
        MonoSingleton<GameManager>.instance.ChangeSubScene(sceneName);
    }

    public void OnClick_ReturnButton()
    {
        MonoSingleton<AudioManager>.instance.PlayReturn();
        ChangeSubScene("Temple");
    }
}
