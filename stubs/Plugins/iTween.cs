// Stands in for iTween: Hash, MoveTo (position or path) and ScaleTo on the engine clock, with
// easetype, looptype and the oncomplete message sent by name (SendMessage) to
// oncompletetarget or the tweened object, with oncompleteparams.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutExpo, linear, easeOutBack }
    public enum LoopType { none, loop }

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var t = target.transform;
        var run = Run(target, args);
        if (args["path"] is Vector3[] path)
        {
            // The curve passes through every point of the path.
            var pts = new Vector3[path.Length + 2];
            path.CopyTo(pts, 1);
            pts[0] = path[0];
            pts[pts.Length - 1] = path[path.Length - 1];
            run.apply = f => t.position = TweenRun.Spline(pts, f);
        }
        else
        {
            var to = (Vector3)args["position"];
            run.Lerp(t, x => x.position, (x, v) => x.position = v, _ => to);
        }
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var to = (Vector3)args["scale"];
        Run(target, args).Lerp(target.transform, x => x.localScale, (x, v) => x.localScale = v, _ => to);
    }

    static TweenRun Run(GameObject target, Hashtable args)
    {
        var ease = args["easetype"] is EaseType e ? e : EaseType.easeOutExpo;
        var loop = args["looptype"] is LoopType l ? l : LoopType.none;
        var run = new TweenRun(target)
        {
            duration = args["time"] != null ? Convert.ToSingle(args["time"]) : 1f,
            ease = TweenRun.Ease(ease.ToString()),
            loops = loop == LoopType.none ? 1 : -1,
        };
        if (args["oncomplete"] is string method)
        {
            var to = args["oncompletetarget"] as GameObject ?? target;
            var param = args["oncompleteparams"];
            run.complete = () => { if (to) to.SendMessage(method, param); };
        }
        return run;
    }
}
