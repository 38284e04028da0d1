// Replaces the DOTween library (DG.Tweening): the shortcuts the game calls on transforms, images and sliders.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, () => t.localScale, v => t.localScale = v, endValue);

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, () => t.position, v => t.position = v, endValue);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, () => t.localPosition, v => t.localPosition = v, endValue);

        // "By" moves add their change, so several can move one object at once.
        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration) =>
            By(t, duration, d => t.localPosition += byValue * d);

        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration) =>
            By(t, duration, d => t.position += byValue * d);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            t.DORotateQuaternion(Quaternion.Euler(endValue), duration);

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration) =>
            new Tweener(t, duration, () =>
            {
                Quaternion from = t.rotation;
                float sign = from.x * endValue.x + from.y * endValue.y + from.z * endValue.z + from.w * endValue.w < 0 ? -1 : 1;
                return e =>
                {
                    var q = new Quaternion(from.x + (sign * endValue.x - from.x) * e, from.y + (sign * endValue.y - from.y) * e,
                        from.z + (sign * endValue.z - from.z) * e, from.w + (sign * endValue.w - from.w) * e);
                    float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
                    t.rotation = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
                };
            });

        public static Tweener DOColor(this Image target, Color endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Color from = target.color;
                return e => target.color = new Color(from.r + (endValue.r - from.r) * e, from.g + (endValue.g - from.g) * e,
                    from.b + (endValue.b - from.b) * e, from.a + (endValue.a - from.a) * e);
            });

        public static Tweener DOValue(this Slider target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float from = target.value;
                return e => target.value = from + (endValue - from) * e;
            });

        static Tweener To(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue) =>
            new Tweener(t, duration, () =>
            {
                Vector3 from = get();
                return e => set(from + (endValue - from) * e);
            });

        static Tweener By(Transform t, float duration, Action<float> add) =>
            new Tweener(t, duration, () =>
            {
                float done = 0;
                return e => { add(e - done); done = e; };
            });
    }
}
