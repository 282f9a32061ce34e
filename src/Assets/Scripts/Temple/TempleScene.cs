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
		int complete = 0;
		int dead = 0;
		CharacterDatabase.IsNeedTemple(out complete , out dead);

		treatmentFukidashi.SetActive(complete > 0);
		treatmentCount.text = complete > 99 ? "99" : complete.ToString();

		reviveFukidashi.SetActive(dead > 0);
		reviveCount.text = dead > 99 ? "99" : dead.ToString();

		util.MonoSingleton<MenuManager>.instance.SetTempleCount( complete + dead );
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
