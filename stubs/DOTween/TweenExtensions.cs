// Stands in for DOTween (Demigiant, namespace DG.Tweening): the chained settings (SetEase,
// OnComplete) and the Transform shortcuts DOLocalMove / DOLocalMoveX / Y / Z that src calls.
// The axis shortcuts change only their own axis and leave the other two as they are each frame.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => target.localPosition, v => { var p = target.localPosition; p.x = v.x; target.localPosition = p; },
                new Vector3(endValue, 0f, 0f), duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => target.localPosition, v => { var p = target.localPosition; p.y = v.y; target.localPosition = p; },
                new Vector3(0f, endValue, 0f), duration, snapping);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => target.localPosition, v => { var p = target.localPosition; p.z = v.z; target.localPosition = p; },
                new Vector3(0f, 0f, endValue), duration, snapping);
        }
    }
}
