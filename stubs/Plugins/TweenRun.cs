// Stands in for the tween engines of LeanTween, iTween and DOTween: one runner moves a value from 0 to 1
// over its time on the engine clock, after its delay, with loops, ping-pong and a completion.
using System;

namespace UnityEngine
{
    internal sealed class TweenRun
    {
        public GameObject target;            // the tween stops if this object is destroyed
        public float delay, duration;
        public int loops = 1;                // legs to run; -1 runs forever
        public bool pingPong;                // every other leg runs backwards
        public Func<float, float> ease = t => t;
        public Action begin;                 // after the delay: take the start values
        public Action<float> apply;          // the eased fraction of the way
        public Action complete;
        public bool killed, hasTarget;
        float elapsed;
        bool begun;
        readonly int frame = Engine.frameCount;

        public TweenRun(GameObject target) { this.target = target; hasTarget = (object)target != null; Engine.tweens.Add(this); }

        /// <summary>Advances by the frame's time; true when it is over.</summary>
        public bool Tick()
        {
            if (killed || (hasTarget && !target)) return true;
            if (frame == Engine.frameCount) return false;   // starts counting the frame after it was made
            elapsed += Time.deltaTime;
            if (elapsed < delay) return false;
            if (!begun) { begun = true; begin?.Invoke(); }
            float t = elapsed - delay;
            int leg = duration <= 0 ? int.MaxValue : (int)(t / duration);
            if (loops >= 0 && leg >= loops)
            {
                apply?.Invoke(pingPong && loops % 2 == 0 ? 0 : 1);
                complete?.Invoke();
                return true;
            }
            if (duration <= 0) return false;
            float f = t / duration - leg;
            apply?.Invoke(ease(pingPong && leg % 2 == 1 ? 1 - f : f));
            return false;
        }

        /// <summary>From the transform's value when the tween begins to the one `to` gives for it.</summary>
        public void Lerp(Transform t, Func<Transform, Vector3> get, Action<Transform, Vector3> set, Func<Vector3, Vector3> to)
        {
            Vector3 from = Vector3.zero, end = Vector3.zero;
            begin = () => { from = get(t); end = to(from); };
            apply = f => set(t, Vector3.Lerp(from, end, f));
        }

        /// <summary>The easing curve of that name (linear for any other).</summary>
        public static Func<float, float> Ease(string name)
        {
            switch (name)
            {
                case "easeOutSine": return t => (float)Math.Sin(t * Math.PI / 2);
                case "easeInSine": return t => 1 - (float)Math.Cos(t * Math.PI / 2);
                case "easeOutExpo": return t => t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case "easeOutBack": return t => { const float c = 1.70158f; float u = t - 1; return 1 + (c + 1) * u * u * u + c * u * u; };
                default: return t => t;
            }
        }

        /// <summary>A point on a Catmull-Rom curve through pts[1..n-2] (pts[0] and pts[n-1] steer the ends).</summary>
        public static Vector3 Spline(Vector3[] pts, float f)
        {
            if (pts.Length < 4) return pts.Length == 1 ? pts[0] : Vector3.Lerp(pts[0], pts[pts.Length - 1], f);
            int segs = pts.Length - 3, i = Math.Min((int)(f * segs), segs - 1);
            float u = f * segs - i;
            Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
            return 0.5f * (2 * b + (c - a) * u + (2 * a - 5 * b + 4 * c - d) * (u * u) + (3 * b - a - 3 * c + d) * (u * u * u));
        }
    }
}
