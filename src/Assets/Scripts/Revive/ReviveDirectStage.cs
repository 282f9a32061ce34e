/*
 * Plays the revive result effect and, when it ends or is skipped, shows the outcome and returns to
 * the target list. Open stores the result and the time; a click counts only 0.5 seconds after
 * that, then AnimationEnd rebuilds the target list, hides the effect and shows a message whose
 * close callback hides the donor panel and reopens the target panel.
 */
using UnityEngine;
using util;

/// <summary>
/// 蘇生演出
/// </summary>
namespace Revive
{
    public class ReviveDirectStage : MonoBehaviour
    {
        private const float SKIP_VALID_TIME = 0.5f;              //演出中にどれだけ経ったらクリック可能にするか

        [Header("Panel")]
        [SerializeField]
        private GameObject DirectStage;

        [SerializeField]
        private ReviveBasePanel reviveBasePanel;
        [SerializeField]
        private ReviveDonorPanel reviveDonorPanel;

        [SerializeField]
        private ClickCallback clickCallback;

        public int result;
        private float keepTime;

        private void Start()
        {
            keepTime = Time.time;
            clickCallback.SetCallback(OnClickSkip);
        }

        /// <summary>
        /// アニメーションスキップ
        /// </summary>
        void OnClickSkip()
        {
            // Example: opened at 10.0, a click at 10.3 is ignored, while one at 10.6 ends the
            // effect.
            if (Time.time - keepTime < SKIP_VALID_TIME)
            {
                return;
            }
            AnimationEnd();
        }

        public void Open(int result)
        {
            this.result = result;
            keepTime = Time.time;
            DirectStage.SetActive(true);
        }

        //アニメーション終了時に呼ばれる正式メソッド
        public void AnimationEnd()
        {            
            reviveBasePanel.MakeReviveCharacterList();  // 先にリスト更新しておく
            DirectStage.SetActive(false);               // アニメ終了
            // 0 is the dead_flg the donor panel passed in and shows the success message; any other
            // value shows failure.
            if (result == 0)
            {
                MonoSingleton<DialogManager>.instance.modalDialog.Message("施術は成功しました", string.Empty, closeDialogCallback);
            }
            else
            {
                MonoSingleton<DialogManager>.instance.modalDialog.Message("施術は失敗しました", string.Empty, closeDialogCallback);
            }
        }

        void closeDialogCallback(int i)
        {
            reviveDonorPanel.Close();
            reviveBasePanel.Open();
        }
    }
}
