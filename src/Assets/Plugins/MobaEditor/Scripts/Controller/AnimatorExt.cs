/*
 * Extension that returns the length in seconds of the first clip named clipName in the Animator's
 * runtime controller. It returns -1 when the Animator, name or controller is missing, there are no
 * clips, or nothing matches, so callers test for a negative result.
 */
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Controller
{
    public static class AnimatorExt
    {
        public static float GetClipLength(this Animator animator, string clipName)
        {
            if (animator == null || string.IsNullOrEmpty(clipName) || animator.runtimeAnimatorController == null)
                return -1f;

            var runtimeAnimatorController = animator.runtimeAnimatorController;
            var clips = runtimeAnimatorController.animationClips;
            if (clips == null || clips.Length <= 0)
                return -1f;

            foreach (var clip in clips)
                if (clip != null && clip.name == clipName)
                    return clip.length;

            return -1f;
        }
    }
}
