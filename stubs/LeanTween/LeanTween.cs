// Stand-in for LeanTween: the static tween API (moveY, alpha, rotateZ, scale, cancel) and the hidden runner that advances tweens each frame.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts tweens that run from the value the object has now to a target over a time in seconds.
/// A runner on the "~LeanTween" object, made on first use and kept across scene loads,
/// advances them by Time.deltaTime in its Update.
/// </summary>
public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static LeanTweenRunner runner;

    /// <summary>Tweens the world position's y.</summary>
    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        var transform = gameObject.transform;
        var from = transform.position.y;
        return Add(new LTDescr(gameObject, transform, time, ratio =>
        {
            var position = transform.position;
            transform.position = new Vector3(position.x, from + (to - from) * ratio, position.z);
        }));
    }

    /// <summary>Tweens the anchored position's y.</summary>
    public static LTDescr moveY(RectTransform rectTransform, float to, float time)
    {
        var from = rectTransform.anchoredPosition.y;
        return Add(new LTDescr(rectTransform.gameObject, rectTransform, time, ratio =>
        {
            var position = rectTransform.anchoredPosition;
            rectTransform.anchoredPosition = new Vector2(position.x, from + (to - from) * ratio);
        }));
    }

    /// <summary>Tweens the alpha of the Graphic on the object; without one nothing runs.</summary>
    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        var graphic = rectTransform.GetComponent<Graphic>();
        if (graphic == null)
        {
            Debug.LogWarning($"LeanTween.alpha: '{rectTransform.name}' has no Graphic; nothing to fade.");
            // Returned for chaining but never run.
            return new LTDescr(rectTransform.gameObject, rectTransform, time, null);
        }
        var from = graphic.color.a;
        return Add(new LTDescr(rectTransform.gameObject, graphic, time, ratio =>
        {
            var color = graphic.color;
            graphic.color = new Color(color.r, color.g, color.b, from + (to - from) * ratio);
        }));
    }

    /// <summary>Tweens the local Euler angle z, in degrees, without wrapping.</summary>
    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        var transform = gameObject.transform;
        var from = transform.localEulerAngles.z;
        return Add(new LTDescr(gameObject, transform, time, ratio =>
        {
            var angles = transform.localEulerAngles;
            transform.localEulerAngles = new Vector3(angles.x, angles.y, from + (to - from) * ratio);
        }));
    }

    /// <summary>Tweens the local scale.</summary>
    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
    {
        var from = rectTransform.localScale;
        return Add(new LTDescr(rectTransform.gameObject, rectTransform, time, ratio =>
        {
            rectTransform.localScale = from + (to - from) * ratio;
        }));
    }

    /// <summary>Stops every tween on the object, leaving the values where they are.</summary>
    public static void cancel(GameObject gameObject)
    {
        tweens.RemoveAll(tween => ReferenceEquals(tween.Owner, gameObject));
    }

    /// <summary>Stops every tween on the object of the RectTransform.</summary>
    public static void cancel(RectTransform rectTransform)
    {
        // A destroyed transform's tweens are dropped by the runner anyway.
        if (rectTransform != null)
        {
            cancel(rectTransform.gameObject);
        }
    }

    private static LTDescr Add(LTDescr tween)
    {
        if (runner == null)
        {
            var host = new GameObject("~LeanTween");
            runner = host.AddComponent<LeanTweenRunner>();
            Object.DontDestroyOnLoad(host);
        }
        tweens.Add(tween);
        return tween;
    }

    /// <summary>Advances every tween; finished ones and those whose object is gone are dropped.</summary>
    internal static void Advance(float deltaTime)
    {
        foreach (var tween in tweens.ToArray())
        {
            // A tween cancelled during this pass is no longer in the list.
            if (tweens.Contains(tween) && !tween.Advance(deltaTime))
            {
                tweens.Remove(tween);
            }
        }
    }
}

/// <summary>Drives LeanTween from the engine loop.</summary>
internal sealed class LeanTweenRunner : MonoBehaviour
{
    private void Update()
    {
        LeanTween.Advance(Time.deltaTime);
    }
}
