/*
 * Shows the cumulative login bonus after login. Start clears the pending flag and reads the login
 * response saved as JSON. If today has an image, todayPanel shows the reward first and its button
 * leads to CheckNext; otherwise CheckNext runs at once. CheckNext shows the next reward and the
 * days left, and its button chooses the next scene.
 */
using UnityEngine;
using response;
using util;
using def;

public class ContinuationBonusScene : MonoBehaviour
{
    //-----------------------------------------
    //	Inspectors
    //-----------------------------------------
    [SerializeField]
    [Header("Inspectors")]
    private ContinuationPanel todayPanel;

    [SerializeField]
    private ContinuationPanel nextPanel;

    //-----------------------------------------
    //	Private field
    //-----------------------------------------
    private ContinueLoginBonus continueLoginBonus;

    // Use this for initialization
    void Start()
    {
        // The flag is cleared before anything else, so the bonus screen is not shown again for
        // this stored response.
        PlayerPrefsHelper.IsContinuationBonus = false;
        response_PlayerLogin response = JsonUtility.FromJson<response_PlayerLogin>(PlayerPrefsHelper.ContinuationBonusJSON);
        continueLoginBonus = response.login_result.continue_login_bonus;
        CheckToday();
    }

    /// <summary>
    /// An empty image_name means there is no panel for today, and the flow goes straight to the
    /// next reward.
    /// </summary>
    private void CheckToday()
    {
        ContinueCommon today = continueLoginBonus.today;
        if (!string.IsNullOrEmpty(today.image_name))
        {
          // Only the first reward of the day is shown.
          ContinueReward reward = today.reward[0];
          string name = RewardDatabase.GetMasterName((RewardType)reward.reward_type, reward.sub_id);
          string message = string.Format("累計ログイン<size=50>{0}日目</size>報酬", today.continue_days);
          string value = string.Format("{0}×{1} 獲得！", name, reward.value);
          todayPanel.SetInformation(message, value, today.image_name, CheckNext);
        }
        else
        {
          CheckNext();
        }
    }

    /// <summary>
    /// Hides the today panel, whether it was shown or skipped.
    /// </summary>
    private void CheckNext()
    {
        todayPanel.gameObject.SetActive(false);

        ContinueCommon next = continueLoginBonus.next;
        ContinueReward reward = next.reward[0];
        string name = RewardDatabase.GetMasterName((RewardType)reward.reward_type, reward.sub_id);
        string message = string.Format("{0}×{1}\r\n　　<size=36>がもらえるまで</size>", name, reward.value);
        // Days left are the next milestone minus today's count. For example, 10 and 7 give 3.
        string message2 = string.Format("あと<size=100>{0}</size>日", next.continue_days - continueLoginBonus.today.continue_days);
        nextPanel.SetInformation(message, message2, next.image_name, JumpMyPage);
    }

    /// <summary>
    /// With no rows in local_capture_characters the scene changes to MyPage; otherwise the Capture
    /// subscene is opened.
    /// </summary>
    private void JumpMyPage()
    {
        if (local.local_capture_characters.GetDatabaseCount() == 0)
        {
            GameManager.instance.ChangeScene("MyPage", false);
        }
        else
        {
            GameManager.instance.ChangeSubScene("Capture");
        }
    }
}
