using DG.Tweening;
using UnityEngine;

namespace Widget
{
    /// <summary>
    /// Slides the home panel out of sight while another window covers it, and back.
    /// </summary>
    public class HomeAni
    {
        private Transform trs;
        private float y;

        public static HomeAni Create(Transform trs)
        {
            HomeAni ani = new HomeAni();
            ani.trs = trs;
            ani.y = trs.localPosition.y;
            return ani;
        }

        public void Open(bool isShow)
        {
            trs.DOLocalMoveY(isShow ? y : y - 2000, 0.3f);
        }
    }
}
