/*
 * A guide image that is shown or hidden by the GUIDE_SHOW message. The listener is added in Start
 * and removed when the view is destroyed, and Show relies on Start having already found the image.
 */
using System.Collections.Generic;
using MiniFramework;
using UnityEngine;

public class GuidView : BaseView
{
    private Transform img;
    #region MonoBehaviour

    protected override void Start()
    {
        closeIsDestroy = false;
        img = transform.Find("Image");
        MsgHandle.Instance.Add<bool>(Define.Msg.GUIDE_SHOW, Show);
    }

    protected override void OnDestroy()
    {
        MsgHandle.Instance.Remove<bool>(Define.Msg.GUIDE_SHOW, Show);
        base.OnDestroy();
    }
    #endregion
    public void Show(bool isActive)
    {
        img.gameObject.SetActive(isActive);
    }
}
