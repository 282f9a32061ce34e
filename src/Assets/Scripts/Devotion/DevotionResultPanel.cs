/*
 * Activates itself and fills the status panel from character, which must be set before Open; the
 * understand button plays a sound and hides the panel again.
 */
using UnityEngine;

public class DevotionResultPanel : MonoBehaviour
{

    [Header("Prefab")]
    [SerializeField]
    public StatusPanel statusPanel;

    public common.Character character;

    // Use this for initialization
    void Start()
    {

    }

    public void Open()
    {
        this.gameObject.SetActive(true);
        statusPanel.setParameter(character);
    }

    public void OnClick_UnderstandButton()
    {
        util.MonoSingleton<AudioManager>.instance.PlayYes();
        this.gameObject.SetActive(false);
    }

}
