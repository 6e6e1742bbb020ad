using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Lets a caller wait for a legacy Animation clip: StartCoroutine(anim.Play(name, false, done)).
/// </summary>
public static class AnimationExtensions
{
    /// <summary>
    /// Plays the clip, waits until it has stopped, then calls onComplete with true.
    /// </summary>
    public static IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, Action<bool> onComplete)
    {
        animation.Play(clipName);
        while (animation.IsPlaying(clipName))
        {
            yield return null;
        }
        if (onComplete != null)
        {
            onComplete(true);
        }
    }
}
