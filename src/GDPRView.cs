/*
 * A GDPR consent banner that moves down on notched screens, closes by itself after about 6.3
 * seconds, and when tapped hands control to Gdpr.ChangeToThis before closing. Destroying it clears
 * UserData.isSHowGdprTip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniFramework;
using UnityEngine;

public class GDPRView : BaseView
{
    private Transform con;
    private Animator ani;
    private static Action sp;
    private static Action<int, string> sq;
    #region MonoBehaviour

    protected override void Start()
    {
        isEscrowOn = false;
        con = transform.Find("con");
        ani = transform.Find("con/bg").GetComponent<Animator>();
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("con/bg"), OnClick);
        if(WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
        {
            var pos = con.localPosition;
            // Moves the content 120 units down on notched screens.
            con.localPosition = new Vector3(pos.x, pos.y - 120, pos.z);
        }
        StartCoroutine(DelayDestroy());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        UserData.isSHowGdprTip = false;
    }

    private void OnClick(GameObject go)
    {
        TopGdprTips.isshow = false;
        Gdpr.ChangeToThis(3, API.StartGame, API.GDPR_MT);
        Close();
    }

    IEnumerator DelayDestroy()
    {
        // Waits 5.3 seconds, plays the "bg_up" animation, then closes one second later.
        yield return new WaitForSeconds(5.3f);
        ani.Play("bg_up");
        yield return new WaitForSeconds(1);
        Close();
    }

    #endregion
}
