using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace MiniFramework
{
    public static class StaticUtils
    {
        /// <summary>
        /// Calls action after delay seconds (at the earliest the next frame) on mono's coroutines;
        /// isScaled false counts unscaled time.
        /// </summary>
        public static void DelayToDo(MonoBehaviour mono, float delay, UnityAction action, bool isScaled = true)
        {
            mono.StartCoroutine(Delay(delay, action, isScaled));
        }

        private static IEnumerator Delay(float delay, UnityAction action, bool isScaled)
        {
            if (isScaled) yield return new WaitForSeconds(delay);
            else yield return new WaitForSecondsRealtime(delay);
            action();
        }
    }
}
