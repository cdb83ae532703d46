// Stand-in for LeanTween: LTDescr, one running tween with its loop and ease settings, and the LeanTweenType ease names.
using System;
using UnityEngine;

/// <summary>Ease curves; only easeInOutSine bends, any other value runs linear.</summary>
public enum LeanTweenType
{
    linear,
    easeInOutSine,
}

/// <summary>
/// One tween. Setters return the tween so calls chain; by default it runs once.
/// </summary>
public class LTDescr
{
    internal readonly GameObject Owner;
    /// <summary>The component written to; the tween ends when it is destroyed.</summary>
    private readonly UnityEngine.Object target;
    private readonly float time;
    /// <summary>Writes the property for an eased ratio, 0 at the start value, 1 at the target.</summary>
    private readonly Action<float> apply;
    private LeanTweenType ease = LeanTweenType.linear;
    private bool pingPong;
    private bool goingBack;
    private float passed;

    internal LTDescr(GameObject owner, UnityEngine.Object target, float time, Action<float> apply)
    {
        Owner = owner;
        this.target = target;
        this.time = time;
        this.apply = apply;
    }

    /// <summary>
    /// Goes to the target and back to the start forever; <paramref name="loops"/> is -1, a finite
    /// count is not supported.
    /// </summary>
    public LTDescr setLoopPingPong(int loops)
    {
        pingPong = true;
        return this;
    }

    /// <summary>Runs once to the target and ends there.</summary>
    public LTDescr setLoopOnce()
    {
        pingPong = false;
        return this;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    /// <summary>Moves on by deltaTime; false once the tween is over or its object is gone.</summary>
    internal bool Advance(float deltaTime)
    {
        if (Owner == null || target == null)
        {
            return false;
        }

        passed += deltaTime;
        while (passed >= time)
        {
            if (!pingPong)
            {
                Apply(1f);
                return false;
            }
            passed -= time;
            goingBack = !goingBack;
        }
        Apply(goingBack ? 1f - passed / time : passed / time);
        return true;
    }

    private void Apply(float ratio)
    {
        apply(ease == LeanTweenType.easeInOutSine ? 0.5f * (1f - Mathf.Cos(Mathf.PI * ratio)) : ratio);
    }
}
