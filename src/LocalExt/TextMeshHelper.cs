using System;
using System.Collections.Generic;
using UnityEngine;

namespace LocalExt
{
    public static class TextMeshHelper
    {
        // Fadings started with StartAlphaFadingInt that have not finished or been stopped.
        static HashSet<int> fadings = new HashSet<int>();
        static int lastFadingNo = 0;

        /// <summary>
        /// Sets the alpha of the text's material colour.
        /// </summary>
        public static void SetRenderColorAlpha(this TextMesh tm, float alpha)
        {
            Material mat = tm.renderer.material;
            Color c = mat.color;
            c.a = alpha;
            mat.color = c;
        }

        public static void StartAlphaFading(this TextMesh tm, MonoBehaviour runner, AnimationNumber an, Action onFinish = null)
        {
            if (onFinish != null)
            {
                an.AddOnFinish(onFinish);
            }
            runner.StartCoroutine(AnimationNumberExt.Run(an, (float v) => tm.SetRenderColorAlpha(v), () => tm != null));
        }

        /// <summary>
        /// As StartAlphaFading, and returns a number (never negative) that StopFading takes.
        /// </summary>
        public static int StartAlphaFadingInt(this TextMesh tm, MonoBehaviour runner, AnimationNumber an, Action onFinish = null)
        {
            int no = ++lastFadingNo;
            fadings.Add(no);
            an.AddOnFinish(() => fadings.Remove(no));
            if (onFinish != null)
            {
                an.AddOnFinish(onFinish);
            }
            runner.StartCoroutine(AnimationNumberExt.Run(an, (float v) => tm.SetRenderColorAlpha(v), () => tm != null && fadings.Contains(no)));
            return no;
        }

        /// <summary>
        /// Stops the fading where it is; its onFinish is not called. A finished or unknown number
        /// does nothing.
        /// </summary>
        public static void StopFading(int fadingNo)
        {
            fadings.Remove(fadingNo);
        }
    }
}
