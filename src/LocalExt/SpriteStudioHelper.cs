/*
 * Extension methods that switch an SsSprite off or on in one call. SetDisable pauses it and hides
 * both the component and its renderer. SetEnable and PlayOnce reset the animation state and
 * refresh vertices before showing and playing it.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace LocalExt
{
    public static class SpriteStudioHelper
    {
        public static void SetDisable(this SsSprite s)
        {
            s.Pause();
            s.enabled = false;
            s.renderer.enabled = false;
        }
        public static void SetEnable(this SsSprite s)
        {
            s.ResetAnimationStatus();
            s.UpdateVertex();
            s.UpdateAlways();
            s.renderer.enabled = true;
            s.enabled = true;
            s.Play();
        }
        public static void PlayOnce(this SsSprite s)
        {
            s.ResetAnimationStatus();
            s.PlayCount = 1;
            s.UpdateVertex();
            s.UpdateAlways();
            s.renderer.enabled = true;
            s.enabled = true;
            s.Play();
        }
    }
}
