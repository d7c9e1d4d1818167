/*
 * Runs the win screen after a level or side-story room is cleared. Init pays the base gold, sets
 * the skin-progress bar or branch gift box, and advances the saved current level. It then reveals
 * the buttons, through ShowBtns and the DelayShowBtn coroutine. The click handlers then continue,
 * replay, double the reward through a rewarded ad, or leave for the dress scene. The isClick*
 * flags and the time countdown are shared between handlers so that overlapping taps, mostly during
 * an ad, do not start two flows.
 */
using DG.Tweening;
using MiniFramework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static StoriesItems;
using static LevelItems;

public partial class ResultDView : ResultBaseView
{
    private Text goldTex;
    private Text doubleValueTex;
    private Text doubleCntTex;
    private Image skinProgress;
    private Text skinProgressTex;
    private Transform doubleBtn;
    private Transform contiune;
    private Transform continueVedio;
    private Transform finishBtn;
    private Transform boxEff;
    private Transform reset;
    private Transform homeBtn;
    private Transform girlImg;
    private SpineAttachmentChange2 spineChange;

    private Image boxImg;
    private Text boxProTex;
    private Image giftImg;
    private Animator giftAni;

    private Widget.MarkButton plotBtn;

    /// <summary>
    /// Base win reward. Init sets it to 100 in a branch map and 50 otherwise, before paying it and
    /// using it for the double label.
    /// </summary>
    private int pass_Level_Gold = 50;

    private RectTransform CrossPromo = null;
    /// <summary>
    /// Set while a Continue flow is running, so repeated taps are ignored; the ad callbacks and the
    /// room-load callback clear it again.
    /// </summary>
    private bool isClick = false;
    private bool isClickHome = false;
    /// <summary>
    /// Seconds left before isClickDouble is released by Update; OnDouble sets it to 1.1.
    /// </summary>
    private float time;
    private bool isClickDouble = false;
    /// <summary>The double reward was paid for this win.</summary>
    private bool isDoubled = false;
    private bool isClickReset = false;

    /// <summary>
    /// Looks up every widget by fixed child path, so renaming a child in the prefab makes the Find
    /// or GetComponent here throw. It also wires the click handlers once for the life of the
    /// object, because Init runs again on each win.
    /// </summary>
    private void Awake()
    {
        closeIsDestroy = false;
        CrossPromo = transform.Find("CrossPromoView").GetComponent<RectTransform>();
        giftAni = transform.Find("box_animation").GetComponent<Animator>();
        homeBtn = transform.Find("Home");
        boxEff = transform.Find("libao");
        girlImg = transform.Find("story01_01_girl");
        spineChange = girlImg.GetComponent<SpineAttachmentChange2>();
        giftImg = transform.Find("gift").GetComponent<Image>();
        boxProTex = transform.Find("Box/Tex").GetComponent<Text>();
        boxImg = transform.Find("Box/value").GetComponent<Image>();

        doubleBtn = transform.Find("btns/Double");
        plotBtn = Widget.MarkButton.Create(transform.Find("Plot"));
        goldTex = transform.Find("Gold/Text").GetComponent<Text>();
        doubleCntTex = transform.Find("btns/Double/cnt/Text").GetComponent<Text>();
        doubleValueTex = transform.Find("btns/Double/value").GetComponent<Text>();
        contiune = transform.Find("btns/Continue");
        continueVedio = contiune.Find("Vedio");
        finishBtn = transform.Find("btns/Finish");
        reset = transform.Find("btns/Reset");
        skinProgress = transform.Find("skinProgress/Image").GetComponent<Image>();
        skinProgressTex = transform.Find("skinProgress/Text").GetComponent<Text>();

        // Both the Continue button and the SingleContinue child lead to OnContinue.
        EventHandle.RegistEvent<EventHandle.Click>(homeBtn, OnHome);
        EventHandle.RegistEvent<EventHandle.Click>(contiune, OnContinue);
        EventHandle.RegistEvent<EventHandle.Click>(finishBtn, OnFinish);
        EventHandle.RegistEvent<EventHandle.Click>(reset, OnReset);
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("SingleContinue"), OnContinue);
        EventHandle.RegistEvent<EventHandle.Click>(doubleBtn, OnDouble);
        EventHandle.RegistEvent<EventHandle.Click>(plotBtn.transform, OnPlot);

        // OnEnable doubles as the handler for SHOW_RESULT_CROSS, so the cross-promo can be
        // requested again without re-enabling the view; OnDestroy removes it.
        MsgHandle.Instance.Add(Define.Msg.SHOW_RESULT_CROSS, OnEnable);
        // Spins goldBg by 360 degrees every 3 seconds, looping forever (-1) at constant speed.
        transform.Find("goldBg").DOLocalRotate(new Vector3(0, 0, 360), 3, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
    }

    /// <summary>
    /// Called for each win. The order matters: rewards and map progress are written first, then the
    /// flags are cleared and gold is paid, and only at the end is currLevel moved to the next
    /// level, so the branch and skin checks above still see the level just won.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);

        UserData user = UserData.Single;

        Common.PlaySoundEffect("SFX:win");

        GoldView.Show();

        // All action buttons start hidden; ShowBtns reveals them later.
        doubleBtn.gameObject.SetActive(false);
        contiune.gameObject.SetActive(false);
        finishBtn.gameObject.SetActive(false);
        reset.gameObject.SetActive(false);
        homeBtn.gameObject.SetActive(false);

        skinProgress.transform.parent.gameObject.SetActive(true);
        // Starts the box effect where the progress bar sits, so the tween below moves it from the
        // bar to x = 0.
        boxEff.localPosition = skinProgress.transform.parent.localPosition;
        boxEff.gameObject.SetActive(false);
        giftImg.gameObject.SetActive(false);
        giftAni.gameObject.SetActive(false);
        continueVedio.gameObject.SetActive(false);

        plotBtn.markActive = !user.isBranchMark;
        // The side-story button shows only with side stories enabled, outside a branch map, once
        // maxUnlockLevel reaches unlockBranchId + 1, and either with the branch opened or with the
        // player already past that level.
        plotBtn.active = Define.sidestory == 1
            && !UserData.isBranchMap
            && user.maxUnlockLevel >= Define.unlockBranchId + 1
            && (user.isBranchOpened || user.maxUnlockLevel > Define.unlockBranchId + 1);

        // 判断是否有插屏，仅用于主流程页面，休闲流程不需要检测
        if (user.isCheckIns && Define.interstitial_newPlacement == 0) // 旧广告位
        {
            // Interstitial for the old placement only; with interstitial_newPlacement == 1, ads
            // are shown from OnContinue and OnReset instead.
            StartCoroutine(DelayIns());
        }

        if (UserData.isBranchMap)   //支线成功
        {
            pass_Level_Gold = 100;
            skinProgress.transform.parent.gameObject.SetActive(false);
            boxEff.gameObject.SetActive(false);
            girlImg.gameObject.SetActive(false);

            StoriesItem branch = UserData.currBranchTemplete;
            ItemTemplate itemConfig = ItemTemplate.Tem(branch.gift);
            // Reaching the branch's end room resets the branch, and any other room records it as
            // passed.
            if (Map.currRoomId == branch.end) user.ResetBranch(branch);
            else user.PassBranch(branch, Map.currRoomId);

            int currLevel = user.GetBranchCurrLevel(branch);
            // A type 1 branch past its first level that is still locked marks Continue with the
            // video icon, matching OnContinue, which asks for a rewarded ad in that case.
            if (currLevel > branch.begin && branch.type == 1)
                if (!user.CheckBranchLevelUnlokck(branch, currLevel))
                {
                    continueVedio.gameObject.SetActive(true);
                }

            // The gift box is shown only while the branch gift is not owned and the branch has not
            // been first-passed.
            bool isOpenLast = Define.sidestory == 1 && !user.CheckIsOwn(itemConfig.key) && !user.IsFristPassBranch(branch);

            if (isOpenLast)
            {
                girlImg.gameObject.SetActive(false);
                boxImg.transform.parent.gameObject.SetActive(true);

                int cnt = user.GetBranchPassCnt(branch);
                int proCnt = user.GetBranchProCnt(branch);

                // On the final room the box fills, for example 5/5, and the gift is unlocked and
                // sent. After 2 seconds the box turns into the opening gift animation and only
                // then are the buttons shown.
                if (Map.currRoomId == branch.end)   //完成该支线
                {
                    user.FristPassBranch(branch);
                    boxImg.fillAmount = 1;
                    boxProTex.text = proCnt + "/" + proCnt;
                    user.UnLock(itemConfig);
                    user.SendGetSkin(itemConfig.key, itemConfig.BuyType, UserData.SkinSource.BRANCH);
                    StaticUtils.DelayToDo(this, 2f, () =>
                     {
                         giftAni.gameObject.SetActive(true);
                         giftAni.SetTrigger("open");
                         boxImg.transform.parent.gameObject.SetActive(false);
                         giftImg.gameObject.SetActive(true);
                         giftImg.sprite = ResourceManager.GetSprite(itemConfig.Icon);

                         ShowBtns();
                     });
                }
                else    //当前支线进度中
                {
                    // Mid-branch the box shows pass count over total, for example 2/5, and buttons
                    // appear at once.
                    boxImg.fillAmount = user.GetBranchProcess(branch);
                    boxProTex.text = cnt + "/" + proCnt;

                    ShowBtns();
                }
            }
            else
            {
                girlImg.gameObject.SetActive(true);
                boxImg.transform.parent.gameObject.SetActive(false);
                ShowBtns();
            }
        }
        else
        {
            pass_Level_Gold = 50;
            girlImg.gameObject.SetActive(true);
            boxImg.transform.parent.gameObject.SetActive(false);
            // Cleared here for the main flow; StartGame reads it to choose between the dress scene
            // and the next room.
            UserData.isLevelGetSkin = false;

            int level = user.currLevel;
            bool isActiveItem = user.CheckActiveItem();

            // Every third level from 1000 awards a skin, for example 1003 and 1006. The skin is
            // given only on the first pass of that level and while an item is available.
            bool isOpenSkin = (level - 1000) % 3 == 0;     //是否开新皮肤   判断所有皮肤都获得后的情况
            if (isOpenSkin && user.IsFirstPass(level) && isActiveItem)
            {
                ItemTemplate itemConfig = user.GetActiveItem();

                skinProgress.fillAmount = 1;
                skinProgressTex.text = "100%";
                // Timing chain: after 0.5 s the box effect appears, after a further 0.5 s delay it
                // slides to x = 0 over 0.8 s, then it plays its animation and DelaySkin waits 1.3
                // s before opening ChangeSkinView. This path does not call ShowBtns here.
                StaticUtils.DelayToDo(this, .5f, () =>
                     {
                         boxEff.gameObject.SetActive(true);
                         skinProgress.transform.parent.gameObject.SetActive(false);
                         boxEff.DOLocalMoveX(0, .8f).OnComplete(() =>
                         {
                             boxEff.GetComponent<Animator>().Play("animation");
                             StartCoroutine(DelaySkin(itemConfig));
                         }).SetDelay(.5f);
                     });
            }
            else
            {
                boxEff.gameObject.SetActive(false);

                if (isActiveItem)
                {
                    // Progress toward the next skin, from maxUnlockLevel. For 1002, mod is 1,
                    // giving a fill of 0.33 and "33%". For 1003, mod is 2, giving 0.66 and "66%".
                    // For 1004, mod is 0 and the bar is hidden.
                    int mod = (user.maxUnlockLevel - 1001) % 3;

                    if (mod == 0)
                        skinProgress.transform.parent.gameObject.SetActive(false);
                    else
                    {
                        skinProgress.fillAmount = mod * 0.33f;
                        skinProgressTex.text = mod * 33 + "%";
                    }
                }
                else
                {
                    skinProgress.transform.parent.gameObject.SetActive(false);
                }

                ShowBtns();
            }

            // Refreshes the girl's spine attachments 0.2 s after the view is set up.
            StaticUtils.DelayToDo(this, .2f, () =>
            {
                spineChange.Refresh();
            });
        }

        // Every guard is cleared for the new win; the view object is reused between wins.
        isClick = false;
        isClickDouble = false;
        isDoubled = false;
        isClickHome = false;
        isClickReset = false;

        // The base gold is paid immediately. The double button later pays only the extra part.
        GoldView.AddGold(pass_Level_Gold, goldTex.transform.parent.GetComponent<RectTransform>(), UserData.CoinChange.GameSuccess);
        Utils.SetUIGrey(transform.Find("btns/Double"), false);
        goldTex.text = pass_Level_Gold.ToString();
        doubleCntTex.text = "x" + Define.Vedio_Double;
        // Shows the full doubled total. For example, 50 with Vedio_Double 3 shows 150, of which
        // OnDouble later pays the missing 100.
        doubleValueTex.text = (pass_Level_Gold * Define.Vedio_Double).ToString();

        //level 设置新关卡等级
        if (!UserData.isBranchMap)
        {
            //成功后 判断下一关 是否是新剧情关 如果是 就随机
            if (user.maxUnlockLevel - 1000 > user.maxLevelCnt)
            {
                // Once maxUnlockLevel - 1000 exceeds maxLevelCnt, every authored level has been
                // reached. A random level is then chosen after a story level, or when currLevel is
                // maxUnlockLevel - 1; otherwise the next number is used.
                if (Conf.levelItems.Tem(user.currLevel).storyType == 1 || user.currLevel == user.maxUnlockLevel - 1) // 如果刚刚玩的是剧情关卡，那么下一关卡将是剧情关，此时通过随机生成下一关卡(因为剧情关必须通关一次)
                {
                    user.currLevel = Map.Ins.GetRandomLevel(user.currLevel);
                }
                else // 如果刚刚不是剧情关卡，那么下一关卡可能是剧情关也可能是随机关卡
                {
                    user.currLevel++;
                }
            }
            else
            {
               user.currLevel++;
            }
        }
    }

    /// <summary>
    /// With isHideSkinBtn true, the skin progress bar is hidden before the buttons are revealed.
    /// </summary>
    public override void ShowBtns(bool isHideSkinBtn = false)
    {
        if (isHideSkinBtn) skinProgress.transform.parent.gameObject.SetActive(false);

        StartCoroutine(DelayShowBtn());
    }

    /// <summary>
    /// Double appears at once. Finish or Continue, plus Home and Reset, follow 2.5 s later.
    /// </summary>
    private IEnumerator DelayShowBtn()
    {
        doubleBtn.gameObject.SetActive(true);

        yield return new WaitForSeconds(2.5f);

        // In a branch, Finish replaces Continue once the current room is at or past the branch
        // end.
        if (UserData.isBranchMap &&  Map.currRoomId >= UserData.currBranchTemplete.end)
        {
            finishBtn.gameObject.SetActive(true);
            contiune.gameObject.SetActive(false);           
        }
        else
        {
            finishBtn.gameObject.SetActive(false);
            contiune.gameObject.SetActive(true);
        }
        
        // Home exists only when gameFlow is 1.
        homeBtn.gameObject.SetActive(Define.gameFlow == 1);

        reset.gameObject.SetActive(true);
    }

    private IEnumerator DelayIns()
    {
        yield return new WaitForSeconds(0.3f);
        AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelWin);
    }

    /// <summary>
    /// The 1.3 s wait lets the box animation play before the skin window opens; the item is passed
    /// on as the window's argument.
    /// </summary>
    private IEnumerator DelaySkin(object skinItem)
    {
        yield return new WaitForSeconds(1.3f);
        UIManager.OpenWindow<ChangeSkinView>(-1, null, skinItem);
    }

    private void OnFinish(GameObject go)
    {
	    API.LoadSceneAnysc(API.Scene.DRESSSCENE,API.LoadDress);
    }

    /// <summary>
    /// 下一关 
    /// </summary>
    private void OnContinue(GameObject go)
    {
        // A running continue or an open double-reward ad blocks this handler.
        if (isClick || isClickDouble) return;
        isClick = true;

        if (Define.interstitial_newPlacement == 1)
            AdsManager.ShowInterstitialAds(AdsManager.EInserType.NextLevel);

        if (UserData.isBranchMap)   //支线
        {
            UserData user = UserData.Single;
            StoriesItem story = UserData.currBranchTemplete;    //当前支线
            MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.BRANCH_NEXT);

            /**
             * 如果是变形 先判断剧情解锁
             */
            int currLevel = user.GetBranchCurrLevel(story);

            // 支线最终状态: 未激活 未解锁 已解锁
            // 此处变形支线 剧情解锁动态恢复istory状态
            if (currLevel > story.begin && story.type == 1)
            {
                bool isUnlock = user.CheckBranchLevelUnlokck(story, currLevel);
                if (!isUnlock)
                {
                    AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.Sidestory_NextLevel, isSuccess =>
                    {
                        if (isSuccess)
                        {
                            UIManager.CloseAllWindows();
                            // Reads the branch level again inside the callback instead of reusing
                            // the outer currLevel.
                            int currLevel2 = UserData.Single.GetBranchCurrLevel(story);
                            UserData.Single.UnlockBranch(story, currLevel2);    //解锁支线
                            DeltaDNAEventHelper.TrackRewardedVideoEvent(API.DdnaLevelId, AdsManager.ERewardVideoType.Sidestory_NextLevel.ToString(), UserData.RewardType.SideStory.ToString(), 1);

                            API.LoadBranchLevel(true);
                            UserData.Single.SendGameStartMt(0);
                        }
                        else
                        {
                            isClick = false;
                        }
                    },
                    () =>
                    {
                        isClick = false;
                    }, () =>
                    {
                        isClick = false;
                    },true);
                }
                else
                {
                    UIManager.CloseAllWindows();
                    API.LoadBranchLevel(true);
                    UserData.Single.SendGameStartMt(0);
                }
            }
            //普通支线（最终状态判断）
            else
            {
                // Any other branch loads only when its first level is unlocked.
                if (user.CheckBranchLevelUnlokck(story, story.begin))
                {
                    UIManager.CloseAllWindows();
                    API.LoadBranchLevel(true);
                    UserData.Single.SendGameStartMt(0);
                }
            }
        }
        else
        {
            //下一关
            List<StoriesItem> stories = Conf.storiesItems.list;
            List<StoriesItem> temList = new List<StoriesItem>();
            UserData user = UserData.Single;
            // Candidate side stories for the tip are type 1 branches that are still locked at
            // their current level and not yet first-passed. If none exist, the second pass drops
            // the first-pass condition.
            for (int i = 0; i < stories.Count; i++)
            {
                StoriesItem item = stories[i];
                int currLevel = user.GetBranchCurrLevel(item);
                // 支线最终状态: 未激活 未解锁 已解锁
                if (item.type == 1 && !user.CheckBranchLevelUnlokck(item, currLevel) && !user.IsFristPassBranch(item))
                    temList.Add(item);
            }
            if (temList.Count <= 0)
            {
                for (int i = 0; i < stories.Count; i++)
                {
                    StoriesItem item = stories[i];
                    int currLevel = user.GetBranchCurrLevel(item);
                    if (item.type == 1 && !user.CheckBranchLevelUnlokck(item, currLevel))
                        temList.Add(item);
                }
            }
            // Where the level config sets isBranchTip, one random candidate is offered through
            // BranchShowView, and StartGame runs as its callback; otherwise the next level starts
            // directly.
            if (Define.sidestory == 1 && Conf.levelItems.Tem(Map.currRoomId).isBranchTip && temList.Count > 0)
            {
                Close();
                MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD,false);
                BranchShowView.Create(temList[UnityEngine.Random.Range(0,temList.Count)],StartGame);            
            }
            else
            {
                Close();
                StartGame();
            }
        }
    }
    /// <summary>
    /// 选择皮肤
    /// </summary>
    public void StartGame()
    {
        //休闲流程没有换装场景，直接进入下一关但不操作地图
        if (Define.gameFlow == 0)
        {           
            // With gameFlow 0 there is no map step, so the flow goes straight to the dress scene.
            API.LoadSceneAnysc(API.Scene.DRESSSCENE, () =>
             {
                 API.LoadDress();
             });
            return;
        }

        // 下一关  关卡切换
        if(Map.currRoomId == 1002)
        {
            VivoPrivilegeManager.IsShowPrivilege();
        }
        LevelItem item = Conf.levelItems.Tem(Map.currRoomId);
        // The first clear of a story room opens SingleOverView instead of loading the next room.
        if (item.storyType == 1 && UserData.Single.IsFirstPass(Map.currRoomId))
        {
            UIManager.CloseWindow<ResultBView>();
            UIManager.OpenWindow<SingleOverView>(-1, null, item);
        }
        else if (UserData.isLevelGetSkin)
        {
            API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
        }
        else
        {
            UIManager.CloseWindow<MainView>();

            // Loads the currLevel that Init already advanced. The window cleanup runs only when
            // the room loads (t is not null), but isClick is released either way.
            Map.Ins.LoadRoom(UserData.Single.currLevel, true, (t) =>
            {
                if (t != null)
                {
                    UIManager.CloseWindow<ResultBView>();
                    MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
                    MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.SUCCESS_CONTINUE);
                    UserData.Single.SendGameStartMt(0);
                }

                isClick = false;
            });
        }
    }

    /// <summary>
    /// 完成关卡后回到地图
    /// </summary>
    /// <param name="go"></param>
    private void OnHome(GameObject go)
    {
        // Guarded so a second tap cannot start a second interstitial and scene load.
        if (isClickHome) return;
        isClickHome = true;

        AdsManager.ShowInterstitialAds(AdsManager.EInserType.SuccessHome);
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }

    /// <summary>
    /// Counts down time and clears isClickDouble once it goes below zero. Continue and Reset, which
    /// check that flag, work again about 1.1 s after Double is tapped, even if the ad callback has
    /// not yet arrived.
    /// </summary>
    private void Update()
    {
        if (time > 0)
        {
            time -= Time.deltaTime;

            if (time < 0)
            {
                isClickDouble = false;
            }
        }
    }

    private void OnPlot(GameObject go)
    {
        // Sets the branch-map flag before the dress scene loads, so the next play uses side-story
        // mode.
        UserData.isBranchMap = true;
        
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }

    private void OnDouble(GameObject go)
    {
        // Once paid, or while an ad is open, Double only shows a message. isDoubled is cleared
        // only by the next Init.
        if (isClickDouble || isDoubled)
        {
            MessageBox.Create(Common.GetString("10000"));
            return;
        }
        time = 1.1f;
        isClickDouble = true;

        // Tags the rewarded ad with the highest unlocked level before it is requested.
        AdsManager.rewardVideoId = UserData.Single.maxUnlockLevel;
        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.LevelWin, isSuccess =>
        {
            if (isSuccess)
            {
                // Pays only pass_Level_Gold * (Vedio_Double - 1), because the base amount was paid
                // in Init, then greys the button.
                GoldView.AddGold(pass_Level_Gold * (Define.Vedio_Double - 1), transform.Find("btns/Double/Gold").GetComponent<RectTransform>(), UserData.CoinChange.CoinDouble);
                Utils.SetUIGrey(transform.Find("btns/Double"), true);
                isDoubled = true;
                DeltaDNAEventHelper.TrackRewardedVideoEvent(API.DdnaLevelId, AdsManager.ERewardVideoType.LevelWin.ToString(), UserData.RewardType.Coins.ToString(), pass_Level_Gold * (Define.Vedio_Double - 1));
            }
            else
            {
                isClickDouble = false;
            }
        }, () =>
        {
            isClickDouble = false;
        });
    }

    //重玩即当前关卡
    private void OnReset(GameObject go)
    {
        // Blocked while a replay is starting or a double-reward ad is open.
        if (isClickReset || isClickDouble)
            return;

        if (Define.interstitial_newPlacement == 1)
            AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelReplay);

        isClickReset = true;
        // Undoes the level advance made in Init, so the main flow replays the room just won;
        // branch progress is left alone.
        if (!UserData.isBranchMap)
            UserData.Single.currLevel = Map.currRoomId;

        // Closes all windows, resets the map and reopens MainView, so the replay starts from a
        // fresh room state.
        UIManager.CloseAllWindows();

        Map.Ins.Reset();
        UIManager.OpenWindow<MainView>();
        ActionMap.Ins.RunAction();
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
        MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.SUCCESS_RESET);
        DeltaDNAEventHelper.TrackLevelReplayEvent(Map.currRoomId);
        UserData.Single.SendGameStartMt(0);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MsgHandle.Instance.Remove(Define.Msg.SHOW_RESULT_CROSS, OnEnable);
    }

    private void OnEnable()
    {
        // Shows the cross-promo after 0.5 s; the call is by name, so renaming ShowCross breaks it
        // silently.
        Invoke("ShowCross", 0.5f);
    }
    private void OnDisable()
    {
        CancelInvoke("ShowCross");
        // Cancels a pending ShowCross and hides any promo already shown.
        API.HideNewCrossHop(API.InfoType.FeedList);
    }

    private void ShowCross()
    {
        // Skips the promo if the view has been hidden meanwhile or the skin window is open on top.
        if (!gameObject.activeSelf) return;
        if (UIManager.IsActiveWindow<ChangeSkinView>()) return;
        API.ShowNewCrossForCenterBottomHop(2, CrossPromo, API.InfoType.FeedList);
    }
}
