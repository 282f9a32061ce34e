/*
 * Sets up the temple menu scene and shows how many characters need treatment or revival. Start
 * plays the BGM and fills in the title, beginner board and navigator. OnEnable refreshes the count
 * balloons and the menu manager's temple count each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TempleScene : MonoBehaviour {

	[SerializeField]
	[Header("Inspector")]
	private common.Navigator navigator;

	[SerializeField]
	private string sceneName;

	[SerializeField]
	private GameObject beginnerBoard;

	[SerializeField]
	private GameObject treatmentFukidashi;

	[SerializeField]
	private Text treatmentCount;


	[SerializeField]
	private GameObject reviveFukidashi;

	[SerializeField]
	private Text reviveCount;

	[SerializeField]
	[Header("Prefab")]
	private SceneTitle sceneTitle;

    void Start()
    {
        util.MonoSingleton<AudioManager>.instance.PlayBGM("temple", 0.95f);
        util.MonoSingleton<GameManager>.instance.InitMenuScene();

        sceneTitle.SetInformation(sceneName);

        // 初心者プレゼント受け取り数の表示
        beginnerBoard.SetActive(util.MonoSingleton<GameManager>.instance.isBeginner);

        SetNavigator();
    }

	void OnEnable()
	{
		int needTreatment = 0;
		int needRevive = 0;
		// Both counts come from CharacterDatabase. Each balloon shows only when its count is above
		// 0, and the text is capped, so 150 shows as 99.
		CharacterDatabase.IsNeedTemple(out needTreatment , out needRevive);

		treatmentFukidashi.SetActive(needTreatment > 0);
		treatmentCount.text = needTreatment > 99 ? "99" : needTreatment.ToString();

		reviveFukidashi.SetActive(needRevive > 0);
		reviveCount.text = needRevive > 99 ? "99" : needRevive.ToString();

		// The menu gets the uncapped sum: 3 treatments and 2 revivals give 5.
		util.MonoSingleton<MenuManager>.instance.SetTempleCount( needTreatment + needRevive );
	}

	public void ChangeSubScene(string sceneName) {
		util.MonoSingleton<AudioManager>.instance.PlayYes();
		util.MonoSingleton<GameManager>.instance.ChangeSubScene (sceneName);
	}

	private void SetNavigator()
	{
		navigator.SetInformation();
	}
}
