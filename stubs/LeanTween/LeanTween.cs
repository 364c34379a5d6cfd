// Stand-in for the LeanTween tween library: tweens of a transform, stepped on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        // Tweens localPosition in this stub, unlike LeanTween.move, which moves the world position
        // (moveLocal is its local form).
        return Add(gameObject, time, t => { Vector3 from = t.localPosition; return r => t.localPosition = new Vector3(Lerp(from.x, to.x, r), Lerp(from.y, to.y, r), Lerp(from.z, to.z, r)); });
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        // Like move here, this tweens the local x (moveY the local y), unlike LeanTween.moveX and
        // moveY, which move the world position.
        return Add(gameObject, time, t => { float from = t.localPosition.x; return r => { Vector3 p = t.localPosition; p.x = Lerp(from, to, r); t.localPosition = p; }; });
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, time, t => { float from = t.localPosition.y; return r => { Vector3 p = t.localPosition; p.y = Lerp(from, to, r); t.localPosition = p; }; });
    }

    public static LTDescr scaleX(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, time, t => { float from = t.localScale.x; return r => { Vector3 s = t.localScale; s.x = Lerp(from, to, r); t.localScale = s; }; });
    }

    public static LTDescr scaleY(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, time, t => { float from = t.localScale.y; return r => { Vector3 s = t.localScale; s.y = Lerp(from, to, r); t.localScale = s; }; });
    }

    /// <summary>Turns the object about the axis by add degrees over the time.</summary>
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        return Add(gameObject, time, t => { float done = 0; return r => { t.Rotate(axis * (add * r - done)); done = add * r; }; });
    }

    static float Lerp(float from, float to, float r) { return from + (to - from) * r; }

    static LTDescr Add(GameObject gameObject, float time, Func<Transform, Action<float>> start)
    {
        if (runner == null)
        {
            var go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTween>();
        }
        var d = new LTDescr(gameObject, time, start);
        tweens.Add(d);
        return d;
    }

    void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
            if (d.Step(Time.deltaTime))
                tweens.Remove(d);
    }
}

public class LTDescr
{
    readonly GameObject target;
    readonly float time;
    readonly Func<Transform, Action<float>> start;
    Action<float> apply;
    float delay, passed;
    int repeat = 1;
    AnimationCurve ease;
    Action onComplete;

    internal LTDescr(GameObject target, float time, Func<Transform, Action<float>> start)
    {
        this.target = target;
        this.time = time;
        this.start = start;
    }

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    /// <summary>Plays the tween this many times from its start values; -1 repeats it forever.</summary>
    public LTDescr setRepeat(int repeat) { this.repeat = repeat; return this; }
    public LTDescr setEase(AnimationCurve easeCurve) { ease = easeCurve; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    /// <summary>Advances by dt; true once the tween is over or its object is gone.</summary>
    internal bool Step(float dt)
    {
        if (target == null)
            return true;
        passed += dt;
        if (passed < delay)
            return false;
        if (apply == null)
            apply = start(target.transform);
        float r = time > 0 ? Math.Min(1f, (passed - delay) / time) : 1f;
        apply(ease != null ? ease.Evaluate(r) : r);
        if (r < 1f)
            return false;
        // Runs on every repeat cycle in this stub; LeanTween calls onComplete only after the last
        // loop unless setOnCompleteOnRepeat is turned on.
        onComplete?.Invoke();
        if (repeat > 0 && --repeat == 0)
            return true;
        passed = delay;
        apply(ease != null ? ease.Evaluate(0) : 0);
        return false;
    }
}
