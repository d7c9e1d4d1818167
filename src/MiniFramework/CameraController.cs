/*
 * Drives the scene camera as a singleton. It records the camera's local position, rotation and
 * view size in a CameraData (_cd) and broadcasts UPDATE_CAMERA_TRANSFORM on each change, except
 * while ActionMap.isPlay is set. A second CameraData (_saveCd) holds the snapshot taken by Mark,
 * which GetJson serializes and Reset(true) restores. DOTween animates the small moves, the zoom
 * and the shake. Adatp fits the view to the stored corner points.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace MiniFramework
{
    public class CameraController : MonoBehaviour
    {

        /// <summary>
        /// Set in each Awake, so the last camera to wake is the one returned; it is null before any
        /// Awake.
        /// </summary>
        private static CameraController _ins;
        public static CameraController Instanse { get { return _ins; } }

        Transform _trs;
		Camera _myCamera;

        /// <summary>
        /// Offset that the towardPos setter adds, keeping localPosition equal to towardPos plus
        /// this value.
        /// </summary>
        Vector3 _towardToStartPos;
        Vector3 _towardPos = Vector3.zero;

		CameraData _cd;
		CameraData _saveCd;

        private float _speed = 2f;

        void Awake()
        {
            _ins = this;
			_trs = transform;
			_myCamera = GetComponent<Camera>();
			_cd = new CameraData();
            _cd.cp = _trs.position;
            _cd.cr = _trs.eulerAngles;
            _cd.cv = this.viewField;

			_saveCd = _cd.Clone();
            _towardPos = Vector3.zero;
            _towardToStartPos = _trs.localPosition;
            // MoveCamera tweens to TargetPos (0,0,-1) and ResetCamera tweens back to this
            // Awake-time position, each over 0.2 s.
            SourcePos = this._myCamera.transform.localPosition;
            TargetPos = new Vector3(0, 0, -1);
        }

        void Start()
        {
            UpdateData();
        }

        private Vector3 SourcePos;
        private Vector3 TargetPos;
        public void MoveCamera()
        {
            DOTween.To(()=> this._myCamera.transform.localPosition,x=> this._myCamera.transform.localPosition = x,TargetPos,0.2f);
        }

        public void ResetCamera()
        {
            DOTween.To(() => this._myCamera.transform.localPosition, x => this._myCamera.transform.localPosition = x, SourcePos, 0.2f);
        }

        public Camera mycamera { get { return _myCamera; } }

        public Vector3 towardPos
        {
            get { return _towardPos; }
            set
            {
                _towardPos = value;
                _trs.localPosition = _towardPos + _towardToStartPos;

                UpdateData();
            }
        }

		public float viewField
		{
			// Reads and writes whichever of orthographicSize or fieldOfView the current projection
			// uses.
			get { return _myCamera.orthographic ? _myCamera.orthographicSize : _myCamera.fieldOfView; }
			set 
            {
                if (_myCamera.orthographic)
                {
                    _myCamera.orthographicSize = value;
                }
                else
                {
                    _myCamera.fieldOfView = value;
                }

                UpdateData(); 
			}
		}

        /// <summary>
        /// 刷新数据
        /// </summary>
        public void UpdateData()
        {
            // While playing, _cd stays frozen and no update message is sent.
            if (ActionMap.isPlay)
            {
                return;
            }

            _cd.cp = _trs.localPosition;
            _cd.cr = _trs.localRotation.eulerAngles;
            _cd.cv = _myCamera.orthographic ? _myCamera.orthographicSize : _myCamera.fieldOfView;

            MsgHandle.Instance.Dispatcher(Def.Msg.UPDATE_CAMERA_TRANSFORM, _cd.cr);
        }

        /// <summary>
        /// 获得设置信息
        /// </summary>
        public string GetJson()
        {
			if (_saveCd == null)
			{
				_saveCd = _cd.Clone();
			}

            // Viewport (0,0) and (1,1) are the bottom-left and top-right corners; their rays meet
            // the plane passed to Util.GetIntersectWithLineAndPlane, giving the stored miP and
            // maP.
            Ray rayMin = _myCamera.ViewportPointToRay(new Vector3(0, 0, 0));
            _saveCd.miP = Util.GetIntersectWithLineAndPlane(rayMin.GetPoint(0), rayMin.direction, Vector3.forward, Vector3.zero);

            Ray rayMax = _myCamera.ViewportPointToRay(new Vector3(1, 1, 0));
            _saveCd.maP = Util.GetIntersectWithLineAndPlane(rayMax.GetPoint(0), rayMax.direction, Vector3.forward, Vector3.zero);

			return JsonUtility.ToJson(_saveCd, true);

        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void SetJson(CameraData d)
        {
			_trs.localPosition = d.cp;
			_trs.localEulerAngles = d.cr;

            if (_myCamera.orthographic)
            {
                _myCamera.orthographicSize = d.cv;
            }
            else
            {
                _myCamera.fieldOfView = d.cv;
            }

            // Recomputes towardPos as the point the camera looks at on that plane, and the offset
            // from it, so later towardPos changes move the camera consistently.
            Vector3 pos = Util.GetIntersectWithLineAndPlane(_trs.position, _trs.forward, Vector3.forward,Vector3.zero);
            _towardPos = pos;

            _towardToStartPos =  _trs.position - pos;
            UpdateData();

            // The corners are copied after UpdateData, which leaves them untouched, so Adatp can
            // use them.
            _cd.maP = d.maP;
            _cd.miP = d.miP;
        }

        public void Reset(bool isMark)
        {
            // Reset(false) reapplies _cd, the last recorded live state, rather than the marked
            // one.
            this.SetJson(isMark ? _saveCd : _cd);
        }

        public void Mark()
        {
            _saveCd = _cd.Clone();
        }

        /// <summary>
        /// 近距离动作
        /// </summary>
        /// <param name="call"></param>
        public void Near(UnityAction call)
        {
            _myCamera.transform.localPosition = new Vector3(-32.7f, 0, -50f);
            float num = 0f;
            // Tweens num from 0 to 100 over 2 s with InQuad easing; UpdateTween lowers
            // orthographicSize by up to 6 from _cd.cv (num 50 gives cv - 3). The callback runs
            // when the tween completes.
            var tween = DOTween.To(() => num, x => num = x, 100, 2f).SetEase(Ease.InQuad);
            tween.OnUpdate(() => UpdateTween(num));
            tween.OnComplete(() => { call(); });
        }

        /// <summary>
        /// 镜头出现动作
        /// </summary>
        public void Shake()
        {
            // One-second shake along x only, with strength 1.5, vibrato 10 and randomness 90.
            _myCamera.DOShakePosition(1f, new Vector3(1.5f, 0, 0), 10, 90);
        }

        private void UpdateTween(float num)
        {
            _myCamera.orthographicSize = _cd.cv - 6 * num * 1f / 100;
        }

        static readonly float designAspect = 0.55979455f;
        /// <summary>
        /// 使镜头适应2D范围
        /// </summary>
        public void Adatp()
        {
            // A zero corner counts as not recorded, and the camera is left as it is.
            if (Vector3.zero.Equals(_cd.miP) || Vector3.zero.Equals(_cd.maP))
            {
                return;
            }

            //2d
            if (_myCamera.orthographic)
            {
                Vector3 minScreenP = _myCamera.WorldToViewportPoint(_cd.miP);
                Vector3 maxScreenP = _myCamera.WorldToViewportPoint(_cd.maP);

                // Scales the size by the fraction of the viewport width the stored rectangle
                // covers: size 10 with a rectangle spanning 0.5 becomes 5.
                _myCamera.orthographicSize = (_myCamera.orthographicSize) * (maxScreenP.x - minScreenP.x);
            }

            //3d
            else
            {

                Vector3 dir;
                float hfov = _myCamera.fieldOfView * 0.5f * Mathf.Deg2Rad;
                float aspect = _myCamera.aspect;
                float tanHFOV = Mathf.Tan(hfov);

                //摄像机适配
                Vector3 oldP = transform.localPosition;

                Vector3 hitPos = Vector3.zero;
                // A view narrower than designAspect is fitted horizontally from maP; otherwise it
                // is fitted vertically from miP. Either way the camera's z is set to the hit point
                // and y is shifted by offset.
                if (_myCamera.aspect < designAspect)
                {
                    dir = Vector3.forward + Vector3.right * tanHFOV * aspect;
                    hitPos = Util.GetIntersectWithLineAndPlane(_cd.maP, dir, Vector3.right, Vector3.zero);
                    transform.localPosition = new Vector3(oldP.x, oldP.y + offset, hitPos.z);
                }
                else
                {
                    dir = Vector3.forward + Vector3.up * tanHFOV;
                    hitPos = Util.GetIntersectWithLineAndPlane(_cd.miP, dir, Vector3.up, Vector3.zero);
                    transform.localPosition = new Vector3(oldP.x, oldP.y + offset, -Mathf.Abs(hitPos.z));
                }
            }
        }

        static readonly float offset = -0.2f;
    }
}
