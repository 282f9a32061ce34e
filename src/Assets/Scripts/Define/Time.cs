/*
 * Date/time format and daily reset constants, plus cached WaitForSeconds objects that coroutines
 * can yield repeatedly instead of allocating one per wait.
 */
using UnityEngine;

namespace def
{
    public class Time
    {
        public const string DAY_RESET_TIME = "03:00:00";

        public const string DATE_FORMAT = "yyyy-MM-dd";

        public const string DATETIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// 0.03 seconds is about 33 frames per second, slightly faster than the name suggests.
        /// </summary>
        public static readonly WaitForSeconds WAIT_FOR_FPS_30 = new WaitForSeconds(0.03f);

        /// <summary>
        /// 0.016 seconds is 62.5 frames per second.
        /// </summary>
        public static readonly WaitForSeconds WAIT_FOR_FPS_60 = new WaitForSeconds(0.016f);

        public static readonly WaitForSeconds WAIT_FOR_SECOND_0_1 = new WaitForSeconds(0.1f);

        public static readonly WaitForSeconds WAIT_FOR_SECOND_0_5 = new WaitForSeconds(0.5f);

        public static readonly WaitForSeconds WAIT_FOR_SECOND_1 = new WaitForSeconds(1f);

        public static readonly WaitForSeconds WAIT_FOR_SECOND_2 = new WaitForSeconds(2f);
    }
}
