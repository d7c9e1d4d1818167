/*
 * Base for result views; ShowBtns is an empty virtual hook.
 */
using DG.Tweening;
using MiniFramework;
using UnityEngine;
using UnityEngine.UI;

public class ResultBaseView : BaseView
{
    public virtual void ShowBtns(bool isHideSkinBtn = false)
    {

    }
}
