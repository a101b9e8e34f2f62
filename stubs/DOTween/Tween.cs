// Stands in for DOTween (Demigiant, namespace DG.Tweening): the tween objects, Ease and the
// callback type. A tween captures its start value on its first update, advances each frame by
// Time.deltaTime (driven by TweenRunner), applies the eased value and calls OnComplete at the end.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // OutQuad is DOTween's default ease.
    public enum Ease
    {
        Linear,
        OutQuad,
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool started;
        internal bool killed;

        internal abstract void Begin();
        internal abstract void Apply(float easedT);

        // Advances by dt; returns true when the tween is over (completed or killed).
        internal bool Advance(float dt)
        {
            if (killed) return true;
            if (target is UnityEngine.Object o && o == null)
            {
                killed = true;
                return true;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed += dt;
            float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            Apply(Evaluate(ease, t));
            if (t < 1f) return false;
            killed = true;
            onComplete?.Invoke();
            return true;
        }

        public void Kill()
        {
            killed = true;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 endValue;
        readonly bool snapping;
        Vector3 startValue;

        internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.snapping = snapping;
            TweenRunner.Add(this);
        }

        internal override void Begin()
        {
            startValue = getter();
        }

        internal override void Apply(float easedT)
        {
            Vector3 v = startValue + (endValue - startValue) * easedT;
            if (snapping) v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
            setter(v);
        }
    }
}
