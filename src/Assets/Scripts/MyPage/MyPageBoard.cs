/*
 * Shows a message board on the my page screen. The string overload activates the board and sets
 * its text. The board-type overload ignores its argument and starts a countdown that refreshes the
 * text every half second, then hides the board 0.1 seconds after the time reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MyPage
{
    public class MyPageBoard : MonoBehaviour
    {
        public Text text;

        void Start()
        {

        }

        public void SetInformation(MyPage.Boardtype boardtype)
        {
            gameObject.SetActive(true);
            StartCoroutine(LimitDungeonTime());
        }

        public void SetInformation(string message)
        {
            gameObject.SetActive(true);
            text.text = message;
        }


        private IEnumerator LimitDungeonTime()
        {
            while (true)
            {
                long secondsLeft = util.MonoSingleton<GameManager>.instance.GetSecondsLeftTimelimitDungeonStartDateTime();

                // Negative time left is treated as zero, which also triggers the hide below.
                if (secondsLeft <= 0) secondsLeft = 0;
                // Only minutes and seconds are printed, so 3725 seconds shows as 02:05.
                var ts = TimeSpan.FromSeconds(secondsLeft);
                SetInformation("時限戦場\n終了まで\n" + string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds));
                if (secondsLeft == 0)
                {
                    yield return def.Time.WAIT_FOR_SECOND_0_1;
                    gameObject.SetActive(false);
                    yield break;
                }
                yield return def.Time.WAIT_FOR_SECOND_0_5;
            }
        }
    }
}
