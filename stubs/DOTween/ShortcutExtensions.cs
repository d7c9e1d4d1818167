// Replaces DOTween's Transform and Camera shortcuts (DOMove, DOScale, DOLocalRotate, DOLocalMoveX/Y, DOShakePosition).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () => { Vector3 s = target.position; return t => target.position = s + (endValue - s) * t; });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () => { Vector3 s = target.localScale; return t => target.localScale = s + (endValue - s) * t; });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                float s = target.localPosition.x;
                return t => { Vector3 p = target.localPosition; p.x = Snap(s + (endValue - s) * t, snapping); target.localPosition = p; };
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                float s = target.localPosition.y;
                return t => { Vector3 p = target.localPosition; p.y = Snap(s + (endValue - s) * t, snapping); target.localPosition = p; };
            });
        }

        /// <summary>
        /// Fast takes the short way to the end angles, FastBeyond360 goes the whole way (0 to 360 is a
        /// full turn), LocalAxisAdd turns by endValue around the local axes.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () =>
            {
                Quaternion r = target.localRotation;
                Vector3 s = target.localEulerAngles;
                if (mode == RotateMode.LocalAxisAdd) return t => target.localRotation = r * Quaternion.Euler(endValue * t);
                // WorldAxisAdd falls through to this plain euler blend in this stub, unlike
                // DOTween, which adds the rotation around the world axes.
                Vector3 d = endValue - s;
                if (mode == RotateMode.Fast) d = new Vector3(Short(d.x), Short(d.y), Short(d.z));
                return t => target.localEulerAngles = s + d * t;
            });
        }

        /// <summary>
        /// Moves the camera to a new random offset within strength vibrato times a second, fading out,
        /// and puts it back where it was at the end. (randomness is not used.)
        /// </summary>
        public static Tweener DOShakePosition(this Camera target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90)
        {
            Transform tr = target.transform;
            return new Tweener(target, duration, () =>
            {
                Vector3 s = tr.localPosition, off = Vector3.zero;
                System.Random rnd = new System.Random();
                int step = -1;
                return t =>
                {
                    int k = (int)(t * duration * vibrato);
                    if (t < 1 && k != step)
                    {
                        step = k;
                        off = new Vector3(strength.x * RandomSigned(rnd), strength.y * RandomSigned(rnd), strength.z * RandomSigned(rnd)) * (1 - t);
                    }
                    tr.localPosition = t < 1 ? s + off : s;
                };
            }).SetEase(Ease.Linear);
        }

        static float Snap(float v, bool snapping) { return snapping ? (float)System.Math.Round(v) : v; }

        static float Short(float d) { d %= 360; return d > 180 ? d - 360 : d < -180 ? d + 360 : d; }

        static float RandomSigned(System.Random rnd) { return (float)(rnd.NextDouble() * 2 - 1); }
    }
}
