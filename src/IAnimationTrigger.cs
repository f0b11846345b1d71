/*
 * Exposes a transform to animate and a length; Creature returns model and animationLength.
 */
using UnityEngine;

public interface IAnimationTrigger
{
    Transform GetAnimatedTransform();
    int GetAnimationLength();
}
