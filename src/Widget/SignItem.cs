using UnityEngine;
using UnityEngine.UI;

namespace Widget
{
    /// <summary>
    /// One day of the sign-in screen: its day, coins and state, each state shown by the child of
    /// its name.
    /// </summary>
    public class SignItem
    {
        public enum State { HasAward, Award, Lock }

        private Transform trs;
        /// <summary>
        /// The coin icon, where the coins fly from.
        /// </summary>
        public Transform icon;

        public static SignItem Create(Transform trs)
        {
            SignItem item = new SignItem();
            item.trs = trs;
            item.icon = trs.Find("Icon");
            return item;
        }

        public int gold
        {
            set { trs.Find("Gold").GetComponent<Text>().text = value.ToString(); }
        }

        public int day
        {
            set { trs.Find("Day").GetComponent<Text>().text = "Day " + value; }
        }

        public State state
        {
            set
            {
                foreach (State s in System.Enum.GetValues(typeof(State)))
                    trs.Find(s.ToString()).gameObject.SetActive(s == value);
            }
        }
    }
}
