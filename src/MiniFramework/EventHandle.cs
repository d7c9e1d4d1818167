using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace MiniFramework
{
    /// <summary>
    /// Click registration: a pointer click on the object calls every handler registered on it.
    /// </summary>
    public static class EventHandle
    {
        /// <summary>
        /// Added to the object on its first registration; holds its click handlers.
        /// </summary>
        public class Click : MonoBehaviour, IPointerClickHandler
        {
            public List<UnityAction<GameObject>> actions = new List<UnityAction<GameObject>>();

            public void OnPointerClick(PointerEventData eventData)
            {
                foreach (UnityAction<GameObject> a in actions.ToArray()) a(gameObject);
            }
        }

        public static void RegistEvent<T>(this Transform trs, UnityAction<GameObject> action) where T : Click
        {
            T c = trs.GetComponent<T>();
            if (c == null) c = trs.gameObject.AddComponent<T>();
            c.actions.Add(action);
        }
    }
}
