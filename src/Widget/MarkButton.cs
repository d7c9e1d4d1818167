using UnityEngine;

namespace Widget
{
    /// <summary>
    /// A button with a red dot, the child "Mark".
    /// </summary>
    public class MarkButton
    {
        public Transform transform;
        private GameObject mark;

        public static MarkButton Create(Transform trs)
        {
            MarkButton btn = new MarkButton();
            btn.transform = trs;
            btn.mark = trs.Find("Mark").gameObject;
            return btn;
        }

        /// <summary>
        /// Shows or hides the button.
        /// </summary>
        public bool active
        {
            set { transform.gameObject.SetActive(value); }
        }

        /// <summary>
        /// Shows or hides the red dot.
        /// </summary>
        public bool markActive
        {
            set { mark.SetActive(value); }
        }
    }
}
