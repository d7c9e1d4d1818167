// Stand-in for Unity's engine: UnityEvent/UnityAction, the event system (IPointerClickHandler, PointerEventData, PointerInput.Click) and the UI parts (Graphic, Text, Image, RawImage, Toggle).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>Listeners called in the order added; not serializable, so a copy made by Instantiate starts with none.</summary>
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    /// <summary>What a click carries; the game's handlers read nothing from it.</summary>
    public class PointerEventData { }

    /// <summary>Clicks sent by the host or tests (stand-in only).</summary>
    public static class PointerInput
    {
        /// <summary>
        /// Sends OnPointerClick to the enabled IPointerClickHandler components of go, or of its nearest
        /// ancestor that has one; only when go is active in the hierarchy. True when something handled it.
        /// </summary>
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.GetComponents<IPointerClickHandler>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (handlers.Length == 0) continue;
                var data = new PointerEventData();
                foreach (var h in handlers) h.OnPointerClick(data);
                return true;
            }
            return false;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public bool resizeTextForBestFit { get; set; }
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        /// <summary>0..1, default 1.</summary>
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        /// <summary>The sprite's width, or the rect's width without a sprite.</summary>
        public float preferredWidth { get { return sprite != null && sprite.texture != null ? sprite.texture.width : rectTransform.sizeDelta.x; } }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    /// <summary>isOn fires onValueChanged when it changes; a click flips it.</summary>
    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        bool on;
        public readonly UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
        public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled) isOn = !isOn; }
    }
}
