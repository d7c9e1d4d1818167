/*
 * Runs the in-level HUD: the progress bar, the home, speed and skip buttons, and a panel of choice
 * items built from icon names sent with the SHOW_ACTION message. Awake subscribes to the level
 * messages once and OnDestroy removes them. Because the view is kept on close, Init resets the
 * per-level state each time it opens. A tap goes through OnClickAction, which may ask for a reward
 * ad for the third item, then through Focus, which records and runs the chosen action in
 * ActionMap. SELECT_OK and SELECT_ERROR then update the progress bar and hide the panel. curSelect
 * blocks further taps until DoHide clears it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using MiniFramework;
using UnityEngine;
using UnityEngine.Events;
using Widget;

public class MainView : BaseView
{
    /// <summary>
    /// Static, so it is shared and readable without a reference to the view; Init sets it back to
    /// zero for each level.
    /// </summary>
    public static float speedTime = 0;
    /// <summary>
    /// Set in Init: true only when the Speed_x2 flag is 1 and choice 1 of the current level has
    /// been passed.
    /// </summary>
    public static bool isSpeed = false;
    Transform homeBtn;
    Transform doubleBtn;
    Transform doubleSelect;

    Transform actions;
    Transform actionItem;
    Transform trigger;

    Animator ani;

    Transform skipBtn;

    LevelProgress lp;
    /// <summary>
    /// The item picked from the current panel. While it is set, OnClickAction ignores taps. The
    /// SELECT_OK and SELECT_ERROR handlers act only when it is set, and DoHide clears it.
    /// </summary>
    SelectItem curSelect;

    protected void Awake()
    {
        // The view is not destroyed on close, so the subscriptions below stay live across levels.
        closeIsDestroy = false;

        trigger = transform.Find("Trigger");
        homeBtn = transform.Find("Home");
        actions = transform.Find("Actions");
        actionItem = transform.Find("actionItem");
        doubleBtn = transform.Find("Double");
        skipBtn = transform.Find("Skip");
        doubleSelect = transform.Find("Double/Image");
        lp = LevelProgress.Create(transform.Find("pro"));

        ani = actions.GetComponent<Animator>();

        // On notched devices the whole view is lowered 95 units in local space.
        if (WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
        {
            Vector3 pos = transform.localPosition;
            transform.localPosition = new Vector3(pos.x, pos.y - 95f, pos.z);
        }

        EventHandle.RegistEvent<EventHandle.Click>(homeBtn, OnReturnHome);
        EventHandle.RegistEvent<EventHandle.Click>(doubleBtn, OnDoubleDown);

        // Each handler added here is removed in OnDestroy with the same delegate, which Remove
        // needs in order to match it.
        MsgHandle.Instance.Add<string[]>(Define.Msg.SHOW_ACTION, ShowAction);
        MsgHandle.Instance.Add<bool>(Define.Msg.Speed, OnDouble);
        MsgHandle.Instance.Add(Define.Msg.LEVEL_END, OnLevelEnd);

        MsgHandle.Instance.Add(Define.Msg.SELECT_ERROR, OnSelectErr);
        MsgHandle.Instance.Add(Define.Msg.SELECT_OK, OnSelectOK);
        MsgHandle.Instance.Add(Define.Msg.RESET_MARK, OnResetMark);
    }


    /// <summary>
    /// Lets only the first tap on the speed button take effect; Init clears it for each level.
    /// </summary>
    public static bool isClickDown = false;


    public override void Init(params object[] args)
    {
        base.Init(args);

        lp.trs.gameObject.SetActive(true);
        actions.gameObject.SetActive(false);
        skipBtn.gameObject.SetActive(true);

        lp.Reset();
        Role.isGameing = true;
        // Sizes the progress bar to ActionMap.selectionCnt.
        lp.cnt = ActionMap.selectionCnt;
        lp.level = UserData.Single.currLevel;
        MsgHandle.Instance.Dispatcher<bool>(Define.Msg.SHOW_OR_SHIDE_GOLD, false);

        UserData u = UserData.Single;


        isSpeed = Define.Speed_x2 == 1 && u.CheckChooseIDIsPass(u.currLevel, 1);

        speedTime = 0;
        doubleBtn.gameObject.SetActive(isSpeed);


        curSelect = null;

        isClickDown = false;
    }

    public override void Close()
    {
        MsgHandle.Instance.Dispatcher<bool>(Define.Msg.SHOW_OR_SHIDE_GOLD, true);
        Role.isGameing = false;

        base.Close();
    }

    protected override void OnDestroy()
    {
        MsgHandle.Instance.Remove<string[]>(Define.Msg.SHOW_ACTION, ShowAction);
        MsgHandle.Instance.Remove<bool>(Define.Msg.Speed, OnDouble);
        MsgHandle.Instance.Remove(Define.Msg.LEVEL_END, OnLevelEnd);

        MsgHandle.Instance.Remove(Define.Msg.SELECT_ERROR, OnSelectErr);
        MsgHandle.Instance.Remove(Define.Msg.SELECT_OK, OnSelectOK);
        MsgHandle.Instance.Remove(Define.Msg.RESET_MARK, OnResetMark);
        base.OnDestroy();
    }

    void OnReturnHome(GameObject go)
    {
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }

    void ShowAction(string[] icons)
    {
        // The speed button stays hidden while a choice is open; Focus may show it again.
        doubleBtn.gameObject.SetActive(false);

        // A pending Hide would otherwise close the new panel later, so it is stopped and the old
        // panel is hidden at once. Stopping by name works because Hide is started by name.
        if (curSelect != null || actions.gameObject.activeSelf)
        {
            StopCoroutine("Hide");
            DoHide();
        }

        Utils.RemoveAllChildren(actions);
        actions.gameObject.SetActive(true);

        UserData.Single.SendChooseStartMT();

        for (int i = 0; i < icons.Length; i++)
        {
            Transform t = Instantiate(actionItem, actions);
            // Items 0 and 1 are always shown. Item 2 is shown when ChooseId > 0 and trirdrdOption
            // > 1, or when ChooseId == 0 and trirdrdOption != 3. For example, with trirdrdOption 3
            // it is hidden at the first choice and shown at later ones. Items past 2 are hidden.
            t.gameObject.SetActive(i <= 1 || (i == 2 && UserData.Single.ChooseId > 0 && Define.trirdrdOption > 1) || (i == 2 && UserData.Single.ChooseId == 0 && Define.trirdrdOption != 3));
            SelectItem item = t.gameObject.AddComponent<SelectItem>();
            item.Init(i, icons[i], OnClickAction);
        }
    }

    void OnClickAction(SelectItem item)
    {
        if (curSelect != null)
        {
            return;
        }
        UserData u = UserData.Single;
        // A locked third item that passes the same visibility test goes through a reward ad
        // instead. A failed ad leaves curSelect null, so the player can still pick. If the test
        // fails, the tap falls through to Focus.
        if (item.index == 2 && !u.CheckThirdOption(u.currLevel, u.ChooseId))
        {
            if ((Define.trirdrdOption > 1 && UserData.Single.ChooseId > 0) || (UserData.Single.ChooseId == 0 && Define.trirdrdOption != 3))
            {
                AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.ThirdOption, (s) =>
                {
                    if (s)
                    {
                        u.UnLockThirdOption(u.currLevel, u.ChooseId);
                        Focus(item);
                        DeltaDNAEventHelper.TrackRewardedVideoEvent(API.DdnaLevelId, AdsManager.ERewardVideoType.ThirdOption.ToString(), UserData.RewardType.ThirdOption.ToString());
                    }
                });
                return;
            }
        }
        Focus(item);
    }

    void Focus(SelectItem item)
    {
        curSelect = item;
        curSelect.OnFocus();
        UserData u = UserData.Single;
        // The speed button shows when the next choice, ChooseId + 1, has already been passed.
        doubleBtn.gameObject.SetActive(Define.Speed_x2 == 1 && u.CheckChooseIDIsPass(u.currLevel, u.ChooseId + 1));

        if (u.ChooseId >= ActionMap.selectionCnt - 1)
        {
            skipBtn.gameObject.SetActive(false);
        }

        List<int> actionIds = ActionMap.Ins.currSelectAction.act;
        // When the index is outside the current selection's action list, the item is still focused
        // but no action runs.
        if (actionIds.Count > item.index)
        {
            ActionMap.itemIndex = item.index;
            // BeginRecord gets the same single-id list before Action runs it.
            ActionMap.Ins.BeginRecord(new List<int>() { actionIds[item.index] });
            ActionMap.Action(new List<int>() { actionIds[item.index] });
            Common.PlaySoundEffect("Common:button");
        }
    }

    void OnDouble(bool isDouble)
    {
        // The story runs on game time, so the time scale sets its pace.
        Time.timeScale = isDouble ? 2f : 1f;
    }

    void OnDoubleDown(GameObject go)
    {
        if (isClickDown)
        {
            return;
        }
        // isClickDown is always false here, so this turns on double speed.
        isClickDown = !isClickDown;
        OnDouble(isClickDown);
    }

    void OnSelectErr()
    {
        if (curSelect == null)
        {
            return;
        }
        // A wrong pick drops back to normal speed and stops the progress bar from adding a step.
        doubleBtn.gameObject.SetActive(false);
        OnDouble(false);
        lp.progressAdd = false;
        curSelect.isSelectOk = false;

        // In edit mode only a message box appears and the panel is not hidden.
        if (ActionMap.isEdit)
        {
            MessageBox.Create("GAME OVER！");
            return;
        }
        else
        {
            Common.PlaySoundEffect("SFX:wrong");
            UIManager.OpenWindow<GameOverView>();
            StartCoroutine("Hide");
        }
    }

    void OnSelectOK()
    {
        if (curSelect == null)
        {
            return;
        }
        Common.PlayUIImpactFeedback(UIImpactStyle.Light);
        lp.progressAdd = true;
        Common.PlaySoundEffect("SFX:right");
        curSelect.isSelectOk = true;

        StartCoroutine("Hide");
    }

    /// <summary>
    /// Takes a step off the progress bar.
    /// </summary>
    void OnResetMark()
    {
        lp.ProgressReduce();
    }

    /// <summary>
    /// Hides the HUD elements, then shows either the edit-mode message or the result view.
    /// </summary>
    void OnLevelEnd()
    {
        doubleBtn.gameObject.SetActive(false);
        lp.trs.gameObject.SetActive(false);
        skipBtn.gameObject.SetActive(false);

        if (ActionMap.isEdit)
        {
            MessageBox.Create("完成关卡！");
        }
        else
        {
            API.OpenResultView(false);
        }
    }

    /// <summary>
    /// Waits 0.5 s, triggers the close animation, waits 1.5 s more, then deactivates the panel.
    /// WaitForSeconds uses scaled time, so at double speed the 2 s take 1 s of real time.
    /// </summary>
    IEnumerator Hide()
    {
        yield return new WaitForSeconds(.5f);
        ani.SetTrigger("close");
        yield return new WaitForSeconds(1.5f);
        DoHide();
    }

    void DoHide()
    {
        ani.SetTrigger("close");
        actions.gameObject.SetActive(false);
        curSelect = null;
    }

}
