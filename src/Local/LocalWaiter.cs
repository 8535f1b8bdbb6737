using System.Collections;
using UnityEngine;

namespace Local
{
    /// <summary>
    /// 時間待ちのあとで呼ぶ処理
    /// </summary>
    public class LocalWaiter
    {
        public delegate void afterWait();

        /// <summary>
        /// Waits the given seconds of game time, then calls the callback once.
        /// </summary>
        internal static IEnumerator Wait(float seconds, afterWait callback)
        {
            yield return new WaitForSeconds(seconds);
            if (callback != null)
            {
                callback();
            }
        }
    }
}
