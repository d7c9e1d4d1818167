/*
 * Runs the level-won screen. Init pays a fixed coin reward, shows either the skin-progress bar or
 * the skin-box animation, chooses which buttons appear, and moves currLevel or branch progress
 * forward before any button is pressed. The button handlers then work from that advanced state:
 * Continue goes to the next room, branch level or another screen; Double plays a rewarded ad for
 * extra coins; Reset replays the room just won. Click-guard flags are cleared in each Init, and a
 * short countdown in Update releases the Double guard. Cross-promo panels appear half a second
 * after the view is enabled and are hidden when it is disabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using MiniFramework;

public class ResultEView: ResultBaseView
{
    /// <summary>
    /// Base coins for a won level. Init pays it at once, and the Double button shows it multiplied
    /// by Define.Vedio_Double.
    /// </summary>
    private int pass_Level_Gold = 50;
    Text goldTex, doubleValueTex, doubleCntTex;
    Image skinProgress;
    Text skinProgressTex;
    Transform doubleBtn, contiune, finishBtn, boxEff,reset, homeBtn;
    Widget.MarkButton plotBtn;
    private RectTransform MREC, CROSS;
    /// <summary>
    /// isClick blocks repeated Continue taps and isClickHome blocks repeated Home taps; Init clears
    /// both.
    /// </summary>
    private bool isClick, isClickHome;

    private void Awake()
    {
        closeIsDestroy = false;

        CROSS = transform.Find("CROSS").GetComponent<RectTransform>();
        MREC = transform.Find("MREC").GetComponent<RectTransform>();

        //================================
        homeBtn = transform.Find("Home");
        boxEff = transform.Find("libao");
        doubleBtn = transform.Find("btns/Double");
        plotBtn = Widget.MarkButton.Create(transform.Find("Plot"));

        goldTex = transform.Find("Gold/Text").GetComponent<Text>();
        doubleCntTex = transform.Find("btns/Double/cnt/Text").GetComponent<Text>();
        doubleValueTex = transform.Find("btns/Double/value").GetComponent<Text>();
        contiune = transform.Find("btns/Continue");
        finishBtn = transform.Find("btns/Finish");
        reset = transform.Find("btns/Reset");
        skinProgress = transform.Find("skinProgress/Image").GetComponent<Image>();
        skinProgressTex = transform.Find("skinProgress/Text").GetComponent<Text>();

        EventHandle.RegistEvent<EventHandle.Click>(homeBtn, OnHome);
        EventHandle.RegistEvent<EventHandle.Click>(contiune, OnContinue);
        EventHandle.RegistEvent<EventHandle.Click>(finishBtn, OnFinish);
        EventHandle.RegistEvent<EventHandle.Click>(reset, OnReset);
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("SingleContinue"), OnContinue);
        EventHandle.RegistEvent<EventHandle.Click>(doubleBtn, OnDouble);
        EventHandle.RegistEvent<EventHandle.Click>(plotBtn.transform, OnPlot);

        // The SHOW_RESULT_CROSS message calls OnEnable again, which schedules ShowCross; OnDestroy
        // removes this handler.
        MsgHandle.Instance.Add(Define.Msg.SHOW_RESULT_CROSS, OnEnable);

        // Spins goldBg endlessly at a linear 360 degrees every 3 seconds (-1 loops).
        transform.Find("goldBg").DOLocalRotate(new Vector3(0, 0, 360), 3, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
    }

    public override void Init(params object[] args)
    {
        base.Init(args);

        var data = UserData.Single;

        Common.PlaySoundEffect("SFX:win");
        GoldView.Show();


        // Every action button starts hidden; DelayShowBtn brings them back later.
        doubleBtn.gameObject.SetActive(false);

        contiune.gameObject.SetActive(false);
        finishBtn.gameObject.SetActive(false);
        reset.gameObject.SetActive(false);
        homeBtn.gameObject.SetActive(false);

        skinProgress.transform.parent.gameObject.SetActive(true);
        // Starts the box at the progress bar's position, so its later slide to x = 0 begins where
        // the bar was.
        boxEff.localPosition = skinProgress.transform.parent.localPosition;
        boxEff.gameObject.SetActive(false);

        plotBtn.markActive = !data.isBranchMark;
        // Outside the branch map with side stories on, maxUnlockLevel must be at least
        // unlockBranchId + 1; at exactly that value the branch must also be opened.
        plotBtn.active = !UserData.isBranchMap && data.maxUnlockLevel >= Define.unlockBranchId + 1 &&
            (data.isBranchOpened || data.maxUnlockLevel > Define.unlockBranchId + 1) && Define.sidestory == 1;

        if (UserData.isBranchMap)
        {
            skinProgress.transform.parent.gameObject.SetActive(false);
            boxEff.gameObject.SetActive(false);
            ShowBtns();
        }
        else
        {
            UserData.isLevelGetSkin = false;
            int currLevel = data.currLevel;
            // The win interstitial plays only when interstitial_newPlacement is 0; when it is 1,
            // Continue and Reset show interstitials instead.
            if (data.isCheckIns && Define.interstitial_newPlacement == 0)
            {
                StartCoroutine(DelayIns());
            }

            bool actived = data.CheckActiveItem();
            // For example, currLevel 1003 gives 3 % 3 = 0, so a first pass with an active skin
            // item fills the bar to 100% and plays the box reward. This path does not call
            // ShowBtns.
            if ((currLevel - 1000) % 3 == 0 && data.IsFirstPass(currLevel) && actived)
            {
                var it = data.GetActiveItem();

                skinProgress.fillAmount = 1;
                skinProgressTex.text = "100%";
                // After 0.5 s the box replaces the bar, then slides to x = 0 over 0.8 s after a
                // further 0.5 s delay. When the slide ends, the animation plays and DelaySkin
                // opens the skin window 1.3 s later.
                StaticUtils.DelayToDo(this, 0.5f, () =>
                 {
                     boxEff.gameObject.SetActive(true);
                     skinProgress.transform.parent.gameObject.SetActive(false);
                     boxEff.DOLocalMoveX(0, 0.8f).OnComplete(() =>
                     {

                         boxEff.GetComponent<Animator>().Play("animation");
                         StartCoroutine(DelaySkin(it));
                     }).SetDelay(0.5f);

                 });
            }
            else
            {

                boxEff.gameObject.SetActive(false);
                if (actived)
                {
                    // For example, maxUnlockLevel 1005 gives 4 % 3 = 1 and shows 33%, 1006 gives 2
                    // and shows 66% (fill 0.66), and 1004 gives 0, which hides the bar.
                    var over = (data.maxUnlockLevel - 1001) % 3;
                    if (over == 0)
                    {
                        skinProgress.transform.parent.gameObject.SetActive(false);
                    }
                    else
                    {
                        skinProgress.fillAmount = over * 0.33f;
                        skinProgressTex.text = (over * 33) + "%";
                    }
                }
                else
                {
                    skinProgress.transform.parent.gameObject.SetActive(false);
                }

                ShowBtns();
            }
        }

        // Cleared on every Init so that flags left from an earlier showing cannot block the
        // buttons.
        isClick = false;
        isClickDouble = false;
        isDoubled = false;
        isClickHome = false;
        isClickReset = false;
        // The base reward is credited as soon as the screen opens; Double only adds the difference
        // later.
        GoldView.AddGold(pass_Level_Gold, goldTex.transform.parent.GetComponent<RectTransform>(), UserData.CoinChange.GameSuccess);
        Utils.SetUIGrey(transform.Find("btns/Double"), false);
        goldTex.text = pass_Level_Gold.ToString();
        doubleCntTex.text = "x" +  Define.Vedio_Double;
        // For example, 50 coins at x2 shows "100".
        doubleValueTex.text = (pass_Level_Gold * Define.Vedio_Double).ToString();

        //有关分支解锁
        if (UserData.isBranchMap)
        {
            // Reaching the branch's end room resets that branch template; any other room is
            // recorded as passed.
            if (Map.currRoomId == UserData.currBranchTemplete.end)
                data.ResetBranch(UserData.currBranchTemplete);
            else
                data.PassBranch(UserData.currBranchTemplete, Map.currRoomId);
        }
        else
        {
            // When maxUnlockLevel - 1000 exceeds maxLevelCnt, a story-type level or the level just
            // below maxUnlockLevel sends the player to a random level; every other case moves
            // currLevel on by one. This runs before any click, so Continue loads the advanced
            // level, and Reset restores the room just won from Map.currRoomId.
            if ((data.maxUnlockLevel - 1000) > data.maxLevelCnt)
                if ((Conf.levelItems.Tem(data.currLevel).storyType == 1) || (data.currLevel == data.maxUnlockLevel - 1))
                {
                    data.currLevel = Map.Ins.GetRandomLevel(data.currLevel);
                }
                else
                    data.currLevel += 1;
            else
                data.currLevel += 1;
        }
    }

    public override void ShowBtns(bool isHideSkinBtn = false)
    {
        // Optionally hides the skin bar before the buttons are revealed.
        if(isHideSkinBtn)
        skinProgress.transform.parent.gameObject.SetActive(false);

        StartCoroutine(DelayShowBtn());
    }

    private IEnumerator DelayShowBtn()
    {
        // Double appears at once; the other buttons wait 2.5 s.
        doubleBtn.gameObject.SetActive(true);

        yield return new WaitForSeconds(2.5f);

        // On the branch's last room or later, Finish takes the place of Continue.
        if (UserData.isBranchMap && Map.currRoomId >= UserData.currBranchTemplete.end)
        {
            finishBtn.gameObject.SetActive(true);
            contiune.gameObject.SetActive(false);
        }
        else
        {
            finishBtn.gameObject.SetActive(false);
            contiune.gameObject.SetActive(true);
        }

        // Home is shown only when gameFlow is 1; Reset is shown every time.
        homeBtn.gameObject.SetActive(Define.gameFlow == 1);
        reset.gameObject.SetActive(true);
    }

    private IEnumerator DelayIns()
    {
        yield return new WaitForSeconds(0.3f);

        AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelWin);
    }

    private IEnumerator DelaySkin(object skinItem)
    {
        yield return new WaitForSeconds(1.3f);
        // Opens the skin window with the item captured in Init.
        UIManager.OpenWindow<ChangeSkinView>(-1, null, skinItem);
    }

    void OnFinish(GameObject go)
    {
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }

    /// <summary>
    /// isClickReset blocks repeated Reset taps. isClickDouble stays set while a Double ad is
    /// pending and also blocks Continue and Reset.
    /// </summary>
    bool isClickReset;
    bool isClickDouble;
    /// <summary>The double reward was paid for this win.</summary>
    bool isDoubled;
    void OnContinue(GameObject go)
    {
        // Ignored while a Double ad is pending, so leaving the screen cannot cut off the reward
        // callback.
        if (isClick || isClickDouble)
            return;
        isClick = true;
        if (UserData.isBranchMap)
        {
            UIManager.CloseAllWindows();
            API.LoadSceneAnysc(API.Scene.GAMESCENE, () =>
            {
                var data = UserData.Single;
                var bt = UserData.currBranchTemplete;
                MiniFramework.MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.BRANCH_NEXT);
                var curLevel = data.GetBranchCurrLevel(bt);
                // A type-1 branch beyond its first level may be locked. The level loads either way
                // with the unlock flag; when it is locked, BranchTipView offers a rewarded ad to
                // unlock it or a second choice that returns to the dress scene.
                if (curLevel > bt.begin && bt.type == 1)
                {
                    var unlock = data.CheckBranchLevelUnlokck(bt, curLevel);
                    API.LoadBranchLevel(unlock);
                    if (!unlock)
                    {
                        var currBranchLevel = UserData.Single.GetBranchCurrLevel(bt);
                        BranchTipView.Create(currBranchLevel,
                         () =>
                         {
                             AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.Sidestory_NextLevel, (bool succ) =>
                             {
                                 if (succ)
                                 {
                                     // A successful ad unlocks the level, records the reward,
                                     // sends the start event, runs ActionMap and closes the tip.
                                     UserData.Single.UnlockBranch(bt, currBranchLevel);
                                     DeltaDNAEventHelper.TrackRewardedVideoEvent(API.DdnaLevelId, AdsManager.ERewardVideoType.Sidestory_NextLevel.ToString(),
                                     UserData.RewardType.SideStory.ToString(), 1);
                                     UserData.Single.SendGameStartMt(0);
                                     ActionMap.Ins.RunAction();
                                     UIManager.CloseWindow<BranchTipView>();
                                 }
                             });
                         },
                         () =>
                         {
                             API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
                         });
                    }
                    else
                    {
                        UserData.Single.SendGameStartMt(0);
                    }
                }
                else if (data.CheckBranchLevelUnlokck(bt, bt.begin))
                {
                    API.LoadBranchLevel(true);
                    UserData.Single.SendGameStartMt(0);
                }

            });
        }
        else
        {
            if (Define.interstitial_newPlacement == 1)
            {
                AdsManager.ShowInterstitialAds(AdsManager.EInserType.NextLevel);
            }

            // The first time the side story becomes reachable and is not yet opened,
            // BranchShowView opens instead. Setting isBranchMark hides the plot button's mark on
            // the next Init, since markActive = !isBranchMark.
            if(Define.sidestory == 1 && Map.currRoomId >= Define.unlockBranchId && !UserData.Single.isBranchOpened)
            {
                Close();
                UserData.Single.isBranchMark = true;
                MiniFramework.MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
                MiniFramework.UIManager.OpenWindow<BranchShowView>();
            }
            else if(Define.gameFlow == 0)
            {
                // With gameFlow 0, every win returns to the dress scene.
                API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
            }
            else
            {
                // Init has already moved currLevel on, so the level just won is the room shown.
                var li = Conf.levelItems.Tem(Map.currRoomId);
                // A story-type room on its first pass opens SingleOverView with its level item
                // instead of loading the next room.
                if (li.storyType == 1 && UserData.Single.IsFirstPass(Map.currRoomId))
                {
                    UIManager.CloseWindow<ResultEView>();
                    UIManager.OpenWindow<SingleOverView>(-1, null, li);
                }
                else if (UserData.isLevelGetSkin)
                {
                    // isLevelGetSkin, which Init clears on normal maps, sends the player to the
                    // dress scene when it is set.
                    API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
                }
                else
                {
                    UIManager.CloseWindow<MainView>();
                    // Loads the currLevel that Init advanced. The window closes only when a room
                    // comes back (t non-null), and isClick is cleared in both cases so a failed
                    // load can be retried.
                    Map.Ins.LoadRoom(UserData.Single.currLevel, true, (Transform t) =>
                    {
                        if (t != null)
                        {
                            UIManager.CloseWindow<ResultEView>();
                            MiniFramework.MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
                            MiniFramework.MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.SUCCESS_CONTINUE);
                            UserData.Single.SendGameStartMt(0);
                        }
                        isClick = false;
                    });
                }
            }
        }
    }

    void OnHome(GameObject go)
    {
        if (isClickHome)
            return;
        isClickHome = true;
        // Home always shows an interstitial, whatever interstitial_newPlacement is set to.
        AdsManager.ShowInterstitialAds(AdsManager.EInserType.SuccessHome);
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }

    /// <summary>
    /// Countdown in seconds that OnDouble starts at 1.1. When it drops below zero, Update clears
    /// isClickDouble, so a pending ad releases the other buttons after about 1.1 s.
    /// </summary>
    float time = 0;
    private void Update()
    {
        if (time > 0)
        {
            time -= Time.deltaTime;
            if (time < 0)
                isClickDouble = false;
        }
    }

    void OnPlot(GameObject go)
    {
        // Switches to branch-map mode before loading the dress scene.
        UserData.isBranchMap = true;
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }

    void OnDouble(GameObject go)
    {
        // A pending ad or a reward already paid both show message "10000" instead of starting
        // another ad.
        if (isClickDouble || isDoubled)
        {
            MessageBox.Create(Common.GetString("10000"));
            return;
        }

        time = 1.1f;
        isClickDouble = true;
        // The reward ad is tagged with the player's highest unlocked level.
        AdsManager.rewardVideoId = UserData.Single.maxUnlockLevel;
        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.LevelWin, isSuccess =>
         {
             if (isSuccess)
             {
                 // Adds pass_Level_Gold * (multiplier - 1). For example, 50 coins at x2 adds 50
                 // more, for 100 in total. The button is greyed out and isDoubled keeps it from
                 // paying again.
                 GoldView.AddGold(pass_Level_Gold * (Define.Vedio_Double - 1), transform.Find("btns/Double/Gold").GetComponent<RectTransform>(), UserData.CoinChange.CoinDouble);
                 Utils.SetUIGrey(transform.Find("btns/Double"), true);
                 isDoubled = true;
                 // The tracked amount matches the coins just added.
                 DeltaDNAEventHelper.TrackRewardedVideoEvent( API.DdnaLevelId, AdsManager.ERewardVideoType.LevelWin.ToString(), UserData.RewardType.Coins.ToString(), pass_Level_Gold * (Define.Vedio_Double - 1));
             }
             else
             {
                 // A failed ad or the second callback clears the guard so Double can be tried
                 // again.
                 isClickDouble = false;
             }
         },
         () =>
         {
             isClickDouble = false;
         });
    }

    void OnReset(GameObject go)
    {
        if (isClickReset || isClickDouble)
            return;
        // The replay interstitial plays only outside the branch map and only under the new
        // placement.
        if (Define.interstitial_newPlacement == 1 && !UserData.isBranchMap)
        {
            AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelReplay);
        }
        isClickReset = true;

        // Undoes Init's advance so the room just won is replayed; branch progress is left as Init
        // recorded it.
        if(!UserData.isBranchMap)
        UserData.Single.currLevel = Map.currRoomId;
        // Windows are closed and the map is reset before MainView reopens and ActionMap runs.
        UIManager.CloseAllWindows();
        Map.Ins.Reset();
        UIManager.OpenWindow<MainView>();

        ActionMap.Ins.RunAction();
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
        MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.SUCCESS_RESET);
        DeltaDNAEventHelper.TrackLevelReplayEvent(Map.currRoomId);
        UserData.Single.SendGameStartMt(0);
    }

    private void OnEnable()
    {
        // Invoked by name with a 0.5 s delay; OnDisable cancels it if the view goes away first.
        Invoke("ShowCross", 0.5f);
    }

    private void OnDisable()
    {
        CancelInvoke("ShowCross");
        API.HideNewCrossHop(API.InfoType.Mrec);
        API.HideNewCrossHop(API.InfoType.Cross);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the message handler so the message cannot reach a destroyed view.
        MsgHandle.Instance.Remove(Define.Msg.SHOW_RESULT_CROSS, OnEnable);
    }
    private void ShowCross()
    {
        // Skips the call when the view is inactive (it can arrive through the message) or when the
        // skin window is open.
        if (!gameObject.activeSelf)
            return;
        if (MiniFramework.UIManager.IsActiveWindow<ChangeSkinView>())
            return;
        // Places the MREC and Cross panels at their anchor rects.
        API.ShowNewCrossForCenterBottomHop(2, MREC, API.InfoType.Mrec);
        API.ShowNewCrossForCenterBottomHop(3, CROSS, API.InfoType.Cross);
    }
}
