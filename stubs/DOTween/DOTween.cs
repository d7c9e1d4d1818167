// Replaces DOTween's static entry (DOTween.To, KillAll) and its hidden updater object.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, () => { float s = getter(); return t => setter(s + (endValue - s) * t); });
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new Tweener(null, duration, () => { Vector3 s = getter(); return t => setter(s + (endValue - s) * t); });
        }

        public static void KillAll(bool complete = false)
        {
            foreach (Tween t in TweenRunner.tweens.ToArray())
            {
                t.Kill(complete);
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);

    /// <summary>
    /// The hidden updater: made on first use on a DontDestroyOnLoad object, it advances every tween by Time.deltaTime.
    /// </summary>
    internal class TweenRunner : MonoBehaviour
    {
        internal static List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            tweens.Add(t);
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active) t.Update(dt);
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// Options of float tweens (none needed here).
    /// </summary>
    internal struct FloatOptions { }
}
