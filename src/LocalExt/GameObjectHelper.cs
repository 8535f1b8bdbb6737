using System;
using UnityEngine;

namespace LocalExt
{
    public static class GameObjectHelper
    {
        /// <summary>
        /// Moves the local x through the number's values, which are positions (see
        /// AnimationNumber.CreateMovingCountX); onFinish runs after the last one. The move argument
        /// is not used: callers pass it with either sign for the same direction, and the number
        /// already holds the way.
        /// </summary>
        public static void startMoveAnimationX(this GameObject go, MonoBehaviour runner, float move, AnimationNumber an, Action onFinish = null)
        {
            start(go, runner, an, onFinish, (float v) => go.transform.SetLocalPosX(v));
        }

        public static void startMoveAnimationY(this GameObject go, MonoBehaviour runner, float move, AnimationNumber an, Action onFinish = null)
        {
            start(go, runner, an, onFinish, (float v) => go.transform.SetLocalPosY(v));
        }

        /// <summary>
        /// Both moves run together; onFinish runs once, after both have finished.
        /// </summary>
        public static void startMoveAnimationXY(this GameObject go, MonoBehaviour runner, float moveX, float moveY, AnimationNumber anX, AnimationNumber anY, Action onFinish = null)
        {
            int running = 2;
            Action onOneFinished = () =>
            {
                running--;
                if (running == 0 && onFinish != null)
                {
                    onFinish();
                }
            };
            start(go, runner, anX, onOneFinished, (float v) => go.transform.SetLocalPosX(v));
            start(go, runner, anY, onOneFinished, (float v) => go.transform.SetLocalPosY(v));
        }

        /// <summary>
        /// Scales x and y alike by the number's values (z is kept).
        /// </summary>
        public static void startScaleAnimation(this GameObject go, MonoBehaviour runner, AnimationNumber an, Action onFinish = null)
        {
            start(go, runner, an, onFinish, (float v) =>
            {
                Vector3 s = go.transform.localScale;
                s.x = v;
                s.y = v;
                go.transform.localScale = s;
            });
        }

        /// <summary>
        /// Gives the material to every polygon of the object and of its children, active or not.
        /// </summary>
        public static void ChangeAllMaterials(this GameObject go, Material mat)
        {
            SimplePolygonBase polygon = go.GetComponent<SimplePolygonBase>();
            if (polygon != null)
            {
                polygon.SetMaterial(mat);
            }
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                t.GetChild(i).gameObject.ChangeAllMaterials(mat);
            }
        }

        static void start(GameObject go, MonoBehaviour runner, AnimationNumber an, Action onFinish, Action<float> apply)
        {
            if (onFinish != null)
            {
                an.AddOnFinish(onFinish);
            }
            runner.StartCoroutine(AnimationNumberExt.Run(an, apply, () => go != null));
        }
    }
}
