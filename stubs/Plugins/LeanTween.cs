// Stands in for LeanTween: the static tweens the game calls (Action overloads only) and
// the LTDescr chain, run on the engine clock by TweenRun.
using System;
using System.Linq;
using UnityEngine;

public enum LeanTweenType { easeOutSine }

public class LTDescr
{
    internal readonly TweenRun run;
    internal LTDescr(TweenRun run) { this.run = run; }
    public LTDescr setLoopOnce() { run.loops = 1; run.pingPong = false; return this; }
    /// <summary>Back and forth, endless until setRepeat says how many legs.</summary>
    public LTDescr setLoopPingPong() { run.pingPong = true; run.loops = -1; return this; }
    public LTDescr setRepeat(int repeat) { run.loops = repeat; return this; }
    public LTDescr setOnComplete(Action onComplete) { run.complete = onComplete; return this; }
    public LTDescr setEase(LeanTweenType easeType) { run.ease = TweenRun.Ease(easeType.ToString()); return this; }
}

public class LeanTween : MonoBehaviour
{
    static LTDescr Make(GameObject go, float time, Action<TweenRun> setup)
    {
        var run = new TweenRun(go) { duration = time };
        setup(run);
        return new LTDescr(run);
    }

    static LTDescr Vec(GameObject go, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set, Func<Vector3, Vector3> to)
    {
        return Make(go, time, r => r.Lerp(go.transform, get, set, to));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return Vec(gameObject, time, t => t.localScale, (t, v) => t.localScale = v, _ => to); }
    public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return Vec(gameObject, time, t => t.position, (t, v) => t.position = v, _ => to); }
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { return Vec(gameObject, time, t => t.localPosition, (t, v) => t.localPosition = v, _ => to); }
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time) { return Vec(gameObject, time, t => t.eulerAngles, (t, v) => t.eulerAngles = v, _ => to); }
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time) { return Vec(gameObject, time, t => t.localEulerAngles, (t, v) => t.localEulerAngles = v, _ => to); }
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        // Adds axis times add to the local Euler angles; LeanTween turns the object about the axis
        // itself.
        return Vec(gameObject, time, t => t.localEulerAngles, (t, v) => t.localEulerAngles = v, from => from + axis * add);
    }
    /// <summary>Along a curve through to[1..n-2]; to[0] and to[n-1] are its control points.</summary>
    public static LTDescr moveSpline(GameObject gameObject, Vector3[] to, float time)
    {
        var t = gameObject.transform;
        return Make(gameObject, time, r => r.apply = f => t.position = TweenRun.Spline(to, f));
    }
    public static LTDescr moveSplineLocal(GameObject gameObject, Vector3[] to, float time)
    {
        var t = gameObject.transform;
        return Make(gameObject, time, r => r.apply = f => t.localPosition = TweenRun.Spline(to, f));
    }
    /// <summary>Fades the sprites of the object and its children.</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Make(gameObject, time, r =>
        {
            SpriteRenderer[] rs = null;
            float[] from = null;
            r.begin = () => { rs = gameObject.GetComponentsInChildren<SpriteRenderer>(true); from = rs.Select(s => s.color.a).ToArray(); };
            r.apply = f => { for (int i = 0; i < rs.Length; i++) rs[i].color.a = from[i] + (to - from[i]) * f; };
        });
    }
    public static LTDescr delayedCall(float delayTime, Action callback) { return delayedCall(null, delayTime, callback); }
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return Make(gameObject, delayTime, r => r.complete = callback);
    }
    /// <summary>Stops the object's tweens without their completions.</summary>
    public static void cancel(GameObject gameObject)
    {
        foreach (var r in Engine.tweens) if (r.hasTarget && r.target == gameObject) r.killed = true;
    }
}
