using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MiniFramework
{
    /// <summary>
    /// Opens the windows (prefab UI/Prefab/&lt;view name&gt;) under the UI root and keeps track of them.
    /// A kept window (closeIsDestroy false) is one instance that each open shows again; any other
    /// view gets a new instance per open.
    /// </summary>
    public static class UIManager
    {
        private static Transform uiRoot;
        private static List<BaseView> windows = new List<BaseView>();

        /// <summary>
        /// The scene's UI root (the root object "UIRoot" unless set).
        /// </summary>
        public static Transform UiRoot
        {
            get
            {
                if (uiRoot == null)
                {
                    GameObject go = GameObject.Find("UIRoot");
                    uiRoot = go != null ? go.transform : null;
                }
                return uiRoot;
            }
            set { uiRoot = value; }
        }

        public static void OpenWindow<T>(UnityAction<T> _onOpened) where T : BaseView
        {
            OpenWindow<T>(-1, _onOpened);
        }

        /// <summary>
        /// Shows the kept window or loads a new one (a bundle view asynchronously), then calls
        /// Init(_param) and _onOpened. layer -1 puts it on top, else at that sibling index.
        /// </summary>
        public static void OpenWindow<T>(int layer = -1, UnityAction<T> _onOpened = null, params object[] _param) where T : BaseView
        {
            T view = Find<T>(true);
            if (view != null)
            {
                Show(view, layer, _onOpened, _param);
                return;
            }
            ResourceManager.LoadResources<GameObject>(typeof(T).Name, (GameObject prefab) =>
            {
                T v = Find<T>(true);
                if (v == null)
                {
                    GameObject go = Object.Instantiate(prefab, UiRoot);
                    go.name = typeof(T).Name;
                    v = go.GetComponent<T>();
                    windows.Add(v);
                }
                Show(v, layer, _onOpened, _param);
            });
        }

        public static void CloseWindow<T>() where T : BaseView
        {
            foreach (BaseView v in Open())
            {
                if (v.GetType() == typeof(T)) v.Close();
            }
        }

        /// <summary>
        /// Closes every open window except those with isEscrowOn false.
        /// </summary>
        public static void CloseAllWindows()
        {
            foreach (BaseView v in Open())
            {
                if (v.isEscrowOn) v.Close();
            }
        }

        /// <summary>
        /// The open or kept window of type T, or null.
        /// </summary>
        public static T GetWindow<T>() where T : BaseView
        {
            return Find<T>(false);
        }

        public static bool IsActiveWindow<T>() where T : BaseView
        {
            T v = Find<T>(false);
            return v != null && v.gameObject.activeInHierarchy;
        }

        internal static void Forget(BaseView view)
        {
            windows.Remove(view);
        }

        private static void Show<T>(T view, int layer, UnityAction<T> onOpened, object[] param) where T : BaseView
        {
            view.gameObject.SetActive(true);
            Transform t = view.transform;
            if (t.parent != null) t.SetSiblingIndex(layer >= 0 ? layer : t.parent.childCount - 1);
            view.Init(param);
            if (onOpened != null) onOpened(view);
        }

        /// <summary>
        /// The last live window of exactly type T (kept ones only when keptOnly).
        /// </summary>
        private static T Find<T>(bool keptOnly) where T : BaseView
        {
            Purge();
            for (int i = windows.Count - 1; i >= 0; i--)
            {
                BaseView v = windows[i];
                if (v.GetType() == typeof(T) && (!keptOnly || !v.closeIsDestroy)) return (T)v;
            }
            return null;
        }

        private static List<BaseView> Open()
        {
            Purge();
            return windows.FindAll(v => v.gameObject.activeSelf);
        }

        /// <summary>
        /// Drops destroyed windows and those left under another scene's UI root.
        /// </summary>
        private static void Purge()
        {
            Transform root = UiRoot;
            windows.RemoveAll(v => v == null || (root != null && v.transform.parent != root));
        }
    }
}
