using UnityEngine;
using UnityEngine.UI;

namespace Widget
{
    /// <summary>
    /// Progress over MainView's "pro" node: Level (Text), Bar (Image, filled one step per pick of
    /// cnt) and Step (Text "step/cnt").
    /// </summary>
    public class LevelProgress
    {
        public Transform trs;
        private Image bar;
        private Text stepTex;
        private Text levelTex;
        private int step;
        private int _cnt;

        public static LevelProgress Create(Transform trs)
        {
            LevelProgress lp = new LevelProgress();
            lp.trs = trs;
            lp.bar = trs.Find("Bar").GetComponent<Image>();
            lp.stepTex = trs.Find("Step").GetComponent<Text>();
            lp.levelTex = trs.Find("Level").GetComponent<Text>();
            return lp;
        }

        public void Reset()
        {
            step = 0;
            Show();
        }

        /// <summary> Number of choices in the level </summary>
        public int cnt
        {
            get { return _cnt; }
            set
            {
                _cnt = value;
                Show();
            }
        }

        /// <summary> Level id, shown as "Level N" </summary>
        public int level
        {
            set { levelTex.text = string.Format(Common.GetString("10037"), value - 1000); }
        }

        /// <summary>
        /// Set after each pick: the pick takes one step (right or wrong); a revive takes a wrong
        /// one back with ProgressReduce.
        /// </summary>
        public bool progressAdd
        {
            set
            {
                step++;
                Show();
            }
        }

        /// <summary> One step back (on RESET_MARK) </summary>
        public void ProgressReduce()
        {
            if (step > 0)
            {
                step--;
            }
            Show();
        }

        private void Show()
        {
            bar.fillAmount = _cnt > 0 ? (float)step / _cnt : 0f;
            stepTex.text = step + "/" + _cnt;
        }
    }
}
