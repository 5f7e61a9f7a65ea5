// Stand-in for LeanTween (Dented Pixel): tweens stepped every frame by a hidden runner; values change, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    linear,
    easeOutCubic,
    easeOutCirc,
    easeInOutCirc,
    easeOutExpo,
    easeInBack,
    easeOutBack,
    easeInOutBack,
    once,
    clamp,
    pingPong
}

public class LTDescr
{
    public int id;

    internal GameObject gameObject;
    internal float time;
    internal float delay;
    internal float passed;
    internal LeanTweenType tweenType = LeanTweenType.linear;
    internal LeanTweenType loopType = LeanTweenType.once;

    /// <summary>
    /// Passes left, this one included; -1 repeats for ever.
    /// </summary>
    internal int loopCount = 1;
    internal bool isBackward;
    internal Action onComplete;

    /// <summary>
    /// Runs when the delay is over: reads the start value and gives the setter of the eased ratio.
    /// </summary>
    internal Func<Action<float>> onStart;
    internal Action<float> onRatio;

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        this.tweenType = easeType;
        return this;
    }

    public LTDescr setLoopClamp()
    {
        this.loopType = LeanTweenType.clamp;
        this.loopCount = -1;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        return this.setLoopPingPong(-1);
    }

    /// <summary>
    /// One loop goes there and back.
    /// </summary>
    public LTDescr setLoopPingPong(int loops)
    {
        this.loopType = LeanTweenType.pingPong;
        this.loopCount = loops == -1 ? -1 : loops * 2;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static int lastId;
    private static LeanTweenRunner runner;

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, () => ratio => callOnUpdate(from + (to - from) * ratio));
    }

    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
    {
        return Add(gameObject, time, () => ratio => callOnUpdate(Lerp(from, to, ratio)));
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            Vector3 from = transform.position;
            return ratio => transform.position = Lerp(from, to, ratio);
        });
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        Transform transform = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            float from = transform.localPosition.x;
            return ratio =>
            {
                Vector3 position = transform.localPosition;
                position.x = from + (to - from) * ratio;
                transform.localPosition = position;
            };
        });
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform transform = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            float from = transform.localPosition.y;
            return ratio =>
            {
                Vector3 position = transform.localPosition;
                position.y = from + (to - from) * ratio;
                transform.localPosition = position;
            };
        });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            Vector3 from = transform.localScale;
            return ratio => transform.localScale = Lerp(from, to, ratio);
        });
    }

    /// <summary>
    /// Tweens the color of the Graphic (Image, Text...) on the RectTransform, if it has one.
    /// </summary>
    public static LTDescr color(RectTransform rectTransform, Color to, float time)
    {
        Graphic graphic = rectTransform.GetComponent<Graphic>();
        return Add(rectTransform.gameObject, time, () =>
        {
            if (graphic == null)
            {
                return ratio => { };
            }
            Color from = graphic.color;
            return ratio => graphic.color = new Color(
                from.r + (to.r - from.r) * ratio,
                from.g + (to.g - from.g) * ratio,
                from.b + (to.b - from.b) * ratio,
                from.a + (to.a - from.a) * ratio);
        });
    }

    public static void cancel(GameObject gameObject)
    {
        tweens.RemoveAll(tween => tween.gameObject == gameObject);
    }

    public static void cancel(GameObject gameObject, int uniqueId)
    {
        tweens.RemoveAll(tween => tween.gameObject == gameObject && tween.id == uniqueId);
    }

    private static LTDescr Add(GameObject gameObject, float time, Func<Action<float>> onStart)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTweenRunner>();
        }
        LTDescr tween = new LTDescr();
        tween.id = ++lastId;
        tween.gameObject = gameObject;
        tween.time = time;
        tween.onStart = onStart;
        // Tweens pile up in this list without any cap. LeanTween instead keeps a fixed pool (400
        // by default) and logs an error once it is full.
        tweens.Add(tween);
        return tween;
    }

    /// <summary>
    /// Steps every tween by one frame. A tween whose GameObject is destroyed stops. At the end of a
    /// pass a looping tween starts its next pass; onComplete runs after the last pass, and after
    /// every pass of an endless loop (the wheels wait for it there).
    /// </summary>
    internal static void Update(float deltaTime)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween))
            {
                continue;
            }
            if (tween.gameObject == null)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.passed += deltaTime;
            if (tween.passed < tween.delay)
            {
                continue;
            }
            if (tween.onRatio == null)
            {
                tween.onRatio = tween.onStart();
            }
            float t = tween.time > 0 ? Math.Min((tween.passed - tween.delay) / tween.time, 1f) : 1f;
            tween.onRatio(Ease(tween.tweenType, tween.isBackward ? 1f - t : t));
            if (t < 1f)
            {
                continue;
            }
            if (tween.loopCount == 1)
            {
                tweens.Remove(tween);
            }
            else
            {
                tween.passed = tween.delay;
                tween.isBackward = tween.loopType == LeanTweenType.pingPong && !tween.isBackward;
                if (tween.loopCount > 0)
                {
                    tween.loopCount--;
                    continue;
                }
            }
            if (tween.onComplete != null)
            {
                tween.onComplete();
            }
        }
    }

    private static Vector3 Lerp(Vector3 from, Vector3 to, float ratio)
    {
        return new Vector3(
            from.x + (to.x - from.x) * ratio,
            from.y + (to.y - from.y) * ratio,
            from.z + (to.z - from.z) * ratio);
    }

    /// <summary>
    /// Robert Penner's easing equations on a ratio from 0 to 1.
    /// </summary>
    private static float Ease(LeanTweenType type, float t)
    {
        const float s = 1.70158f;
        const float s2 = s * 1.525f;
        switch (type)
        {
            case LeanTweenType.easeOutCubic:
                return 1f - (1f - t) * (1f - t) * (1f - t);
            case LeanTweenType.easeOutCirc:
                return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
            case LeanTweenType.easeInOutCirc:
                return t < 0.5f
                    ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f
                    : ((float)Math.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f) / 2f;
            case LeanTweenType.easeOutExpo:
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            case LeanTweenType.easeInBack:
                return t * t * ((s + 1f) * t - s);
            case LeanTweenType.easeOutBack:
                return 1f + (t - 1f) * (t - 1f) * ((s + 1f) * (t - 1f) + s);
            case LeanTweenType.easeInOutBack:
                return t < 0.5f
                    ? (2f * t) * (2f * t) * ((s2 + 1f) * 2f * t - s2) / 2f
                    : ((2f * t - 2f) * (2f * t - 2f) * ((s2 + 1f) * (2f * t - 2f) + s2) + 2f) / 2f;
            default:
                return t;
        }
    }
}

/// <summary>
/// The hidden object, kept across scenes, whose Update steps the tweens.
/// </summary>
internal class LeanTweenRunner : MonoBehaviour
{
    private void Update()
    {
        LeanTween.Update(Time.deltaTime);
    }
}
