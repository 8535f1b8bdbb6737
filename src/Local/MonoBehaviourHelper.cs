using UnityEngine;

namespace Local
{
    public static class MonoBehaviourHelper
    {
        /// <summary>
        /// Calls the callback after the given seconds. It runs on self's coroutines, so it is
        /// dropped if self is destroyed or deactivated first.
        /// </summary>
        public static void Wait(this MonoBehaviour self, float seconds, LocalWaiter.afterWait callback)
        {
            self.StartCoroutine(LocalWaiter.Wait(seconds, callback));
        }
    }
}
