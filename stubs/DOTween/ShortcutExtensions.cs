// Replacement for DOTween (DG.Tweening): the DO* shortcuts on Transform, Material and Component.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float p) => p == 1f ? b : p == 0f ? a : a + (b - a) * p;

        static float Lerp(float a, float b, float p) => p == 1f ? b : p == 0f ? a : a + (b - a) * p;

        /// <summary>
        /// In this stub, snapping is ignored by every shortcut that takes it. In DOTween, true
        /// rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default;
            return DOTween.Add(t, duration, () => from = t.position, p => t.position = Lerp(from, endValue, p),
                () => Vector3.Distance(from, endValue));
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default;
            return DOTween.Add(t, duration, () => from = t.localPosition, p => t.localPosition = Lerp(from, endValue, p),
                () => Vector3.Distance(from, endValue));
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => DOLocalMoveAxis(t, 0, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => DOLocalMoveAxis(t, 1, endValue, duration);

        static Tweener DOLocalMoveAxis(Transform t, int axis, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Add(t, duration, () => from = t.localPosition[axis], p =>
            {
                Vector3 v = t.localPosition;
                v[axis] = Lerp(from, endValue, p);
                t.localPosition = v;
            }, () => Mathf.Abs(endValue - from));
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return DOTween.Add(t, duration, () => from = t.localScale, p => t.localScale = Lerp(from, endValue, p),
                () => Vector3.Distance(from, endValue));
        }

        /// <summary>Fast: shortest way to the end angles; FastBeyond360: the Euler angles themselves are
        /// interpolated (0 → 360 is a full turn); LocalAxisAdd: endValue is added on the local axes.</summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                Quaternion start = Quaternion.identity;
                return DOTween.Add(t, duration, () => start = t.localRotation,
                    p => t.localRotation = start * Quaternion.Euler(endValue * p), () => endValue.magnitude);
            }
            Vector3 from = default, to = endValue;
            return DOTween.Add(t, duration, () =>
            {
                from = t.localEulerAngles;
                if (mode == RotateMode.Fast)
                    to = from + new Vector3(ShortDelta(from.x, endValue.x), ShortDelta(from.y, endValue.y), ShortDelta(from.z, endValue.z));
            }, p => t.localEulerAngles = p == 1f ? endValue : Lerp(from, to, p), () => Vector3.Distance(from, to));
        }

        static float ShortDelta(float a, float b)
        {
            float d = ((b - a) % 360f + 540f) % 360f - 180f;
            return d == -180f ? 180f : d;
        }

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            Quaternion from = Quaternion.identity;
            return DOTween.Add(t, duration, () => from = t.rotation,
                p => t.rotation = p == 1f ? endValue : Quaternion.Slerp(from, endValue, p), () => Quaternion.Angle(from, endValue));
        }

        /// <summary>Moves to endValue in world space while making numJumps arcs of height jumpPower.</summary>
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 from = default;
            int jumps = numJumps < 1 ? 1 : numJumps;
            return DOTween.Add(t, duration, () => from = t.position, p =>
            {
                float f = p * jumps % 1f;
                t.position = Lerp(from, endValue, p) + Vector3.up * (p == 1f ? 0f : jumpPower * 4f * f * (1f - f));
            }, () => Vector3.Distance(from, endValue));
        }

        public static Tweener DOFloat(this Material m, float endValue, string property, float duration)
        {
            float from = 0f;
            return DOTween.Add(m, duration, () => from = m.GetFloat(property), p => m.SetFloat(property, Lerp(from, endValue, p)),
                () => Mathf.Abs(endValue - from));
        }

        /// <summary>Stops the tweens whose target is this component (a Transform's own tweens for a Transform).</summary>
        public static int DOKill(this Component target, bool complete = false) =>
            DOTween.KillWhere(t => ReferenceEquals(t.target, target), complete);

        public static int DOKill(this Material target, bool complete = false) =>
            DOTween.KillWhere(t => ReferenceEquals(t.target, target), complete);
    }
}
