using System;
using UnityEngine;

namespace LocalExt
{
    public static class SimplePolygonHelper
    {
        /// <summary>
        /// Sets the polygon's alpha to each of the number's values (e.g. CreateFadingInCount gives
        /// 0, 0.25, ... 1); onFinish runs after the last one.
        /// </summary>
        public static void StartAlphaFading(this SimplePolygonBase sp, MonoBehaviour runner, AnimationNumber an, Action onFinish = null)
        {
            if (onFinish != null)
            {
                an.AddOnFinish(onFinish);
            }
            runner.StartCoroutine(AnimationNumberExt.Run(an, (float v) => sp.SetAlpha(v), () => sp != null));
        }

        /// <summary>
        /// Moves the polygon's local x through the number's values, which are positions.
        /// </summary>
        public static void startMoveAnimationX(this SimplePolygon sp, MonoBehaviour runner, AnimationNumber an, Action onFinish = null)
        {
            sp.gameObject.startMoveAnimationX(runner, 0, an, onFinish);
        }
    }
}
