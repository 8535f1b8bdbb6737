using System;
using System.Collections;
using UnityEngine;

namespace LocalExt
{
    public static class AnimationNumberExt
    {
        /// <summary>
        /// Counts the number once per frame on the runner until its finish callbacks have run.
        /// </summary>
        public static void StartCoroutine(this AnimationNumber an, MonoBehaviour runner)
        {
            runner.StartCoroutine(Run(an, null, null));
        }

        /// <summary>
        /// The helpers' tween: apply gets Begin at once, then each frame's count; the finish
        /// callbacks run one frame after End has been applied (AnimationNumber's rule). The tween
        /// stops, without finishing, as soon as alive says false (its target is gone or it was
        /// stopped).
        /// </summary>
        internal static IEnumerator Run(AnimationNumber an, Action<float> apply, Func<bool> alive)
        {
            bool finished = false;
            an.AddOnFinish(() => { finished = true; });
            if (alive != null && !alive())
            {
                yield break;
            }
            if (apply != null)
            {
                apply(an.Current);
            }
            while (true)
            {
                yield return null;
                if (alive != null && !alive())
                {
                    yield break;
                }
                an.Frame();
                if (finished)
                {
                    yield break;
                }
                if (apply != null)
                {
                    apply(an.Current);
                }
            }
        }
    }
}
