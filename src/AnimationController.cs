/*
 * Animates a trigger's transform by shrinking its uniform scale from 2 toward 1, one step per
 * physics update. StartAnimation starts an independent coroutine on every call. OverwriteAnimation
 * keeps one coroutine per trigger, tracked in animationProgress, and a repeat call while it runs
 * only resets that counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationController : MonoBehaviour
{
    /// <summary>
    /// Holds a step counter for a trigger only while its overwrite coroutine runs; the entry is
    /// removed when that loop ends.
    /// </summary>
    Dictionary<IAnimationTrigger, int> animationProgress = new Dictionary<IAnimationTrigger, int>();
    readonly WaitForFixedUpdate waitForFixedUpdate = new WaitForFixedUpdate();

    public void StartAnimation(IAnimationTrigger animationTrigger)
    {
        StartCoroutine(Animate(animationTrigger, false));
    }
    public void OverwriteAnimation(IAnimationTrigger animationTrigger)
    {
        if (animationProgress.ContainsKey(animationTrigger))
        {
            animationProgress[animationTrigger] = 0;
            return;
        }
        animationProgress.Add(animationTrigger, 0);
        StartCoroutine(Animate(animationTrigger, true));
    }
    IEnumerator Animate(IAnimationTrigger animationTrigger, bool overwrite)
    {
        Transform transform = animationTrigger.GetAnimatedTransform();
        int length = animationTrigger.GetAnimationLength();
        for (float i = 0; i < length; i++)
        {
            transform.localScale = (2 - i / length) * Vector3.one;
            // In overwrite mode the loop index follows the shared counter, advanced once a frame,
            // so a reset to 0 restarts the scale at about 2.
            i = 1 + (overwrite ? animationProgress[animationTrigger]++ : i);
            yield return waitForFixedUpdate;
        }
        if(overwrite) animationProgress.Remove(animationTrigger);
    }
}
