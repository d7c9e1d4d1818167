using MiniFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Widget
{
    /// <summary>
    /// An option cell (MainView's actionItem clone): Icon (Image) shows its sprite from
    /// Map.selectIcons; Focus, Right and Wrong are marks shown by OnFocus and isSelectOk.
    /// </summary>
    public class SelectItem : MonoBehaviour
    {
        /// <summary> Option index within the choice </summary>
        public int index;

        public void Init(int index, string icon, UnityAction<SelectItem> onClick)
        {
            this.index = index;
            // One name per option: actionItem0, actionItem1, ...
            name = "actionItem" + index;
            Image img = transform.Find("Icon").GetComponent<Image>();
            for (int i = 0; i < Map.selectIcons.Length; i++)
            {
                if (Map.selectIcons[i].name == icon)
                {
                    img.sprite = Map.selectIcons[i];
                }
            }
            EventHandle.RegistEvent<EventHandle.Click>(transform, (go) => onClick(this));
        }

        /// <summary> Marks this option as the one picked </summary>
        public void OnFocus()
        {
            transform.Find("Focus").gameObject.SetActive(true);
        }

        /// <summary> Shows the right or the wrong mark </summary>
        public bool isSelectOk
        {
            set { transform.Find(value ? "Right" : "Wrong").gameObject.SetActive(true); }
        }
    }
}
