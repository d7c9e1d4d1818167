/*
 * Lazily created singleton that builds offscreen previews. Each call to AddEntityToRender clones
 * the Map/Render prefab 1000 units to the right of the previous one. The clone's camera renders
 * into a temporary RenderTexture shown on the given RawImage. Clear releases those textures,
 * removes the clones and restarts the spacing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniFramework.Editor
{

    public class RenderManager : MonoBehaviour
    {
        private static RenderManager _instance;

        private Transform renderPrefab;

        public static RenderManager GetInstance()
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject();
                // AddComponent runs Awake at once, which sets _instance and loads the prefab
                // before it is returned.
                obj.transform.position = new Vector3(100, 100, 0);
                obj.name = "RenderTexManager";
                _instance = obj.AddComponent<RenderManager>();
            }

            return _instance;
        }

        protected void Awake()
        {
            _instance = this;
            renderPrefab = Resources.Load<Transform>("Map/Render");
        }

        int posIndex;

        /// <summary>
        /// 增加一个实体信息到UI界面
        /// </summary>
        public Transform AddEntityToRender(RawImage image)
        {
            Transform trs = this.CreateRender();

            // The texture is twice the RawImage's sizeDelta (200x100 gives 400x200), with a 16-bit
            // depth buffer.
            RenderTexture tex = RenderTexture.GetTemporary((int)image.rectTransform.sizeDelta.x * 2, (int)image.rectTransform.sizeDelta.y * 2, 16, RenderTextureFormat.ARGB32);
            Camera cam = trs.GetComponentInChildren<Camera>();
            cam.targetTexture = tex;

            cam.orthographicSize = 4;
            image.texture = tex;

            // Callers receive the clone's child named "point"; Find returns null if the prefab has
            // none.
            return trs.Find("point");
        }

        /// <summary>
        /// 创建一个Render
        /// </summary>
        private Transform CreateRender()
        {
            Transform trs = GameObject.Instantiate(renderPrefab);
            trs.parent = transform;
            // posIndex is post-incremented, so the first clone sits at x 0 named "1" and the
            // second at x 1000 named "2".
            trs.localPosition = deltaVec * (posIndex++);
            trs.localScale = Vector3.one;
            trs.name = posIndex.ToString();
            return trs;
        }

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            foreach (Camera cam in GetComponentsInChildren<Camera>())
            {
                // Temporary textures are released before the clones are removed, and posIndex is
                // reset so the next clone starts at x 0 again.
                RenderTexture.ReleaseTemporary(cam.targetTexture);
            }
            Utils.RemoveAllChildren(transform);
            posIndex = 0;
        }

        Vector3 deltaVec = new Vector3(1000, 0, 0);
    }
}
