using UnityEngine;

namespace MiniFramework
{
    /// <summary>
    /// Base of every window that UIManager opens. Views declare their own Awake.
    /// </summary>
    public class BaseView : MonoBehaviour
    {
        /// <summary>
        /// true: Close destroys the window; false: Close hides it and the next OpenWindow shows it again.
        /// </summary>
        public bool closeIsDestroy = true;
        /// <summary>
        /// false keeps the window (loading, consent) out of UIManager.CloseAllWindows.
        /// </summary>
        public bool isEscrowOn = true;

        /// <summary>
        /// Called by UIManager on every open with the OpenWindow parameters.
        /// </summary>
        public virtual void Init(params object[] args)
        {
        }

        public virtual void Close()
        {
            if (closeIsDestroy)
            {
                UIManager.Forget(this);
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
            UIManager.Forget(this);
        }
    }
}
