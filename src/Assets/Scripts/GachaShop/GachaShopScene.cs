/*
 * Sets up the gacha shop menu: Start plays the shop BGM, initialises the menu scene through
 * GameManager, sets the title from the serialized sceneName and fills the navigator.
 * ChangeSubScene plays AudioManager's PlayYes sound before it switches sub-scene.
 */
using UnityEngine;
using util;

public class GachaShopScene : MonoBehaviour
{
    #region  SerializeField

    [SerializeField, HeaderAttribute("Inspector")]
    private string sceneName;
    [SerializeField]
    private common.Navigator navigator;
    [SerializeField,HeaderAttribute("Prefab")]
    private SceneTitle sceneTitle;

    #endregion  SerializeField

    private void Start()
    {
        MonoSingleton<AudioManager>.instance.PlayBGM("gachashop", 0.95f);
        MonoSingleton<GameManager>.instance.InitMenuScene();
        sceneTitle.SetInformation(sceneName);
        SetNavigator();
    }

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
