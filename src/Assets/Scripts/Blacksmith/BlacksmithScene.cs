/*
 * Entry point for the blacksmith scene: Start runs the menu setup and sets the title, and
 * ChangeSubScene forwards to GameManager.
 */
using common;
using UnityEngine;
using util;

public class BlacksmithScene : MonoBehaviour
{
	public SceneTitle sceneTitle;

	void Start ()
	{
		MonoSingleton<GameManager>.instance.InitMenuScene();
		sceneTitle.SetInformation ("鍛錬");
	}

	public void ChangeSubScene (string sceneName)
	{
		MonoSingleton<GameManager>.instance.ChangeSubScene (sceneName);
	}
}
