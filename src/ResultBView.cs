using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using MiniFramework;
using System.Collections.Generic;
using Widget;
using System;

public class ResultBView : ResultBaseView
{
    //变量
    //金币数量
    private Text goldTex;
    /// <summary>
    /// Gold paid for this win; Init sets it to 100 on a branch map and 50 otherwise, and both the
    /// base payout and the double-reward payout are computed from it.
    /// </summary>
    private int pass_Level_Gold = 50;
    //双倍领取数量
    private Text doubleValueTex;
    //关卡皮肤领取进度
    private Text doubleCntTex;
    private Image skinProgress;
    private Text skinProgressTex;
    //双倍金币按钮
    private Transform doubleBtn;
    //继续游戏按钮
    private Transform contiune;
    //继续游戏-单个
    private Transform continueVedio;
    //结束游戏按钮
    private Transform finishBtn;
    //切换皮肤宝箱动画按钮
    private Transform boxEff;
    //重玩
    private Transform reset;
    //返回按钮
    private Transform homeBtn;
    //女孩
    private Transform girlImg;
    /// <summary>
    /// Refreshed 0.2 s after a main-map win so the girl's attachments match the current state.
    /// </summary>
    private SpineAttachmentChange2 spineChange;

    //支线宝箱
    private Image boxImg;
    private Text boxProTex;
    private Image giftImg;
    private Animator giftAni;

    private MarkButton plotBtn;
    private RectTransform CrossPromo;

    /// <summary>
    /// Set by OnContinue and cleared when an ad or room load fails, so Continue cannot start two
    /// transitions at once.
    /// </summary>
    private bool isClick = false;
    //回首页按钮点击
    private bool isClickHome = false;
    /// <summary>
    /// Seconds left before Update releases isClickDouble; OnDouble arms it to 1.1.
    /// </summary>
    private float time = 0;
    private bool isClickDouble = false;
    /// <summary>The double reward was paid for this win.</summary>
    private bool isDoubled = false;
    private bool isClickReset = false;

    /// <summary>
    /// Looks up and caches every child used by Init and the handlers. Because these references
    /// persist, Init itself resets all per-win state.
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
        plotBtn = MarkButton.Create(transform.Find("Plot"));

        goldTex = transform.Find("Gold/Text").GetComponent<Text>();
        doubleCntTex = transform.Find("btns/Double/cnt/Text").GetComponent<Text>();
        doubleValueTex = transform.Find("btns/Double/value").GetComponent<Text>();
        contiune = transform.Find("btns/Continue");
        continueVedio = contiune.Find("Vedio");
        finishBtn = transform.Find("btns/Finish");
        reset = transform.Find("btns/Reset");
        skinProgress = transform.Find("skinProgress/Image").GetComponent<Image>();
        skinProgressTex = transform.Find("skinProgress/Text").GetComponent<Text>();
        // Both the Continue button and the SingleContinue child route to OnContinue, so they share
        // the same isClick guard.
        EventHandle.RegistEvent<EventHandle.Click>(homeBtn, OnHome);
        EventHandle.RegistEvent<EventHandle.Click>(contiune, OnContinue);
        EventHandle.RegistEvent<EventHandle.Click>(finishBtn, OnFinish);
        EventHandle.RegistEvent<EventHandle.Click>(reset, OnReset);
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("SingleContinue"), OnContinue);
        EventHandle.RegistEvent<EventHandle.Click>(doubleBtn, OnDouble);
        EventHandle.RegistEvent<EventHandle.Click>(plotBtn.transform, OnPlot);

        // The gold background spins 360 degrees every 3 seconds at constant speed, and a loop
        // count of -1 makes DOTween repeat it forever.
        transform.Find("goldBg").DOLocalRotate(new Vector3(0, 0, 360), 3, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
    }
    /// <summary>
    /// Per-win setup. It hides every action button, then fills either the branch gift box or the
    /// main-map skin bar. It pays the base gold and finally advances currLevel for main-map levels.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);

        UserData userData = UserData.Single;
        Common.PlaySoundEffect("SFX:win");

        GoldView.Show();
        // Every branch below except the skin-reward path calls ShowBtns, either directly or after
        // a delay, to bring these buttons back.
        doubleBtn.gameObject.SetActive(false);
        contiune.gameObject.SetActive(false);
        finishBtn.gameObject.SetActive(false);
        reset.gameObject.SetActive(false);
        homeBtn.gameObject.SetActive(false);
        skinProgress.transform.parent.gameObject.SetActive(true);
        // The skin box starts at the progress bar's position, so its later tween to x = 0 appears
        // to fly out of the bar.
        boxEff.localPosition = skinProgress.transform.parent.localPosition;
        boxEff.gameObject.SetActive(false);
        giftImg.gameObject.SetActive(false);
        giftAni.gameObject.SetActive(false);
        continueVedio.gameObject.SetActive(false);

        plotBtn.markActive = !userData.isBranchMark;
        // The plot button needs sidestory == 1, a main map and maxUnlockLevel >= unlockBranchId +
        // 1. If unlockBranchId were 1005, maxUnlockLevel 1006 would also need isBranchOpened,
        // while 1007 alone would be enough.
        plotBtn.active = (Define.sidestory == 1 && !UserData.isBranchMap) &&
            userData.maxUnlockLevel >= Define.unlockBranchId + 1 &&
            (userData.isBranchOpened || userData.maxUnlockLevel > Define.unlockBranchId + 1);

        // With placement 0 the interstitial plays 0.3 s after the win. With placement 1 it plays
        // on Continue or Reset instead.
        if (userData.isCheckIns && Define.interstitial_newPlacement == 0)
        {
            StartCoroutine(DelayIns());
        }
        //是否支线地图
        if (UserData.isBranchMap)
        {
            pass_Level_Gold = 100;
            skinProgress.transform.parent.gameObject.SetActive(false);
            boxEff.gameObject.SetActive(false);
            girlImg.gameObject.SetActive(false);

            StoriesItems.StoriesItem story = UserData.currBranchTemplete;
            ItemTemplate itemConfig = ItemTemplate.Tem(story.gift);
            // Reaching story.end resets the branch's progress. Any other room is saved as the
            // furthest point reached.
            if(Map.currRoomId == story.end)
                userData.ResetBranch(story);
            else
                userData.PassBranch(story, Map.currRoomId);//保存通关进度
            // Read after the save above, so passlv reflects the level just finished.
            int passlv = userData.GetBranchCurrLevel(story);

            // Marks Continue with the video icon using the same test OnContinue applies before
            // asking for a rewarded ad.
            if (passlv > story.begin && story.type == 1 && !userData.CheckBranchLevelUnlokck(story, passlv))
                continueVedio.gameObject.SetActive(true);
            // The gift box is shown only while the branch's gift item is unowned and the branch
            // has never been first-passed.
            if (Define.sidestory == 1 && !userData.CheckIsOwn(itemConfig.key) && !userData.IsFristPassBranch(story))
            {
                girlImg.gameObject.SetActive(false);
                boxImg.transform.parent.gameObject.SetActive(true);
                int passCnt = userData.GetBranchPassCnt(story);
                int proCnt = userData.GetBranchProCnt(story);
                // Finishing the branch records the first pass, fills the box, unlocks the gift and
                // reports the skin at once. The visible gift reveal and the buttons follow 2 s
                // later.
                if (Map.currRoomId == story.end)
                {
                    userData.FristPassBranch(story);
                    boxImg.fillAmount = 1;
                    boxProTex.text = proCnt + "/" + proCnt;
                    userData.UnLock(itemConfig);
                    userData.SendGetSkin(itemConfig.key, itemConfig.BuyType, UserData.SkinSource.BRANCH); 
                    StaticUtils.DelayToDo(this, 2f, () =>
                    {
                        giftAni.gameObject.SetActive(true);
                        giftAni.SetTrigger("open");
                        boxImg.transform.parent.gameObject.SetActive(false);
                        giftImg.gameObject.SetActive(true);
                        giftImg.sprite = ResourceManager.GetSprite(itemConfig.Icon);
                        ShowBtns();
                    }, false);
                }
                else
                {
                    // The fill comes from GetBranchProcess, while the label shows passCnt out of
                    // proCnt.
                    boxImg.fillAmount = userData.GetBranchProcess(story);
                    boxProTex.text = passCnt + "/" + proCnt;
                    ShowBtns();
                }
            } else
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
            // Cleared for every main-map win; StartGame reads this flag to decide whether to go to
            // the dress scene.
            UserData.isLevelGetSkin = false;
            // Read before the level advance at the end of Init, so these checks use the level just
            // won.
            int currlv = userData.currLevel;
            bool isactive = userData.CheckActiveItem();
            // A skin reward fires on every third level, counted from 1000, and only on its first
            // pass with an active item. For example, currLevel 1003 gives 3 % 3 == 0.
            if ((currlv - 1000) % 3 == 0 && userData.IsFirstPass(currlv) && isactive)
            {
                ItemTemplate it = userData.GetActiveItem();
                skinProgress.fillAmount = 1;
                skinProgressTex.text = "100%";
                // After 0.5 s the box replaces the bar and waits 0.5 s more. It then slides to x =
                // 0 over 0.8 s and plays its animation, and DelaySkin opens ChangeSkinView 1.3 s
                // later. ShowBtns is not called on this path.
                StaticUtils.DelayToDo(this, 0.5f, () =>
                {
                    boxEff.gameObject.SetActive(true);
                    skinProgress.transform.parent.gameObject.SetActive(false);
                    boxEff.DOLocalMoveX(0, 0.8f, false).OnComplete(delegate ()
                    {
                        boxEff.GetComponent<Animator>().Play("animation");
                        StartCoroutine(DelaySkin(it));
                    }).SetDelay(0.5f);
                }, false);
            }
            else
            {
                boxEff.gameObject.SetActive(false);
                if (isactive)
                {
                    // Progress toward the next skin. maxUnlockLevel 1002 gives 1, so fill 0.33 and
                    // "33%". 1003 gives 2, so 0.66 and "66%". 1004 gives 0, which hides the bar.
                    int tempcnt = (userData.maxUnlockLevel - 1001) % 3;
                    if (tempcnt == 0)
                        skinProgress.transform.parent.gameObject.SetActive(false);
                    else
                    {
                        skinProgress.fillAmount = tempcnt * 0.33f;
                        skinProgressTex.text = tempcnt * 33 + "%";
                    }
                }
                else
                    skinProgress.transform.parent.gameObject.SetActive(false);
                ShowBtns();
            }
            StaticUtils.DelayToDo(this, 0.2f, spineChange.Refresh, false);
        }

        // Cleared on every Init so clicks from an earlier win cannot block this one.
        isClick = false;
        isClickDouble = false;
        isDoubled = false;
        isClickHome = false;
        isClickReset = false;
        //设置金币值
        GoldView.AddGold(pass_Level_Gold, goldTex.transform.parent.GetComponent<RectTransform>(),UserData.CoinChange.GameSuccess);

        // Un-greys the Double button, which OnDouble greys out after a paid double.
        Utils.SetUIGrey(transform.Find("btns/Double"), false, true);
        goldTex.text = pass_Level_Gold.ToString();
        doubleCntTex.text = "x" + Define.Vedio_Double;
        // Shows the total after doubling. If Vedio_Double were 2, the label would read 100 for a
        // 50-gold win.
        doubleValueTex.text = (pass_Level_Gold * Define.Vedio_Double).ToString();
        //设置下关ID
        if(!UserData.isBranchMap)
        {
            // Advances by one while maxUnlockLevel - 1000 is within maxLevelCnt, or when the level
            // is not storyType 1 and is not the one just before maxUnlockLevel. Otherwise the next
            // level is chosen by Map.GetRandomLevel.
            if (userData.maxUnlockLevel - 1000 <= userData.maxLevelCnt || (Conf.levelItems.Tem(userData.currLevel).storyType != 1 && userData.currLevel != userData.maxUnlockLevel - 1))
            {
                userData.currLevel++;
            }
            else
            {
                userData.currLevel = Map.Ins.GetRandomLevel(userData.currLevel);
            }
        }
    }
    /// <summary>
    /// Optionally hides the skin bar first, then reveals the buttons through DelayShowBtn.
    /// </summary>
    public override void ShowBtns(bool isHideSkinBtn = false)
    {
        if (isHideSkinBtn)
        {
            skinProgress.transform.parent.gameObject.SetActive(false);
        }
        StartCoroutine(DelayShowBtn());
    }
    /// <summary>
    /// Double appears at once and the rest after 2.5 s. Finish replaces Continue once the branch
    /// room reaches story.end, and Home appears only when gameFlow is 1.
    /// </summary>
    private IEnumerator DelayShowBtn()
    {
        doubleBtn.gameObject.SetActive(true);
        yield return new WaitForSeconds(2.5f);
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
        homeBtn.gameObject.SetActive(Define.gameFlow == 1);
        reset.gameObject.SetActive(true);
    }
    private IEnumerator DelayIns()
    {
        yield return new WaitForSeconds(0.3f);
        AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelWin);
    }
    /// <summary>
    /// The 1.3 s wait lets the box animation play before the skin window opens with the item picked
    /// in Init.
    /// </summary>
    private IEnumerator DelaySkin(object skinItem)
    {
        yield return new WaitForSeconds(1.3f);
        UIManager.OpenWindow<ChangeSkinView>(-1, null, skinItem);
    }
    //结束游戏
    private void OnFinish(GameObject go)
    {
        // Returns to the dress scene without any click guard.
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }
    //继续游戏
    private void OnContinue(GameObject go)
    {
        // Ignored while a continue is already running or a double-reward ad is pending.
        if (isClick || isClickDouble)
            return;
        isClick = true;
        if (Define.interstitial_newPlacement == 1)
            AdsManager.ShowInterstitialAds(AdsManager.EInserType.NextLevel);
        if (UserData.isBranchMap)  //支线图
        {    
            UserData userData = UserData.Single;
            StoriesItems.StoriesItem story = UserData.currBranchTemplete;
            // The start tag is dispatched before the level check, so it goes out even when an ad
            // is still required.
            MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.BRANCH_NEXT);
            int passlv = userData.GetBranchCurrLevel(story);
            // Type-1 branch levels after story.begin must be unlocked. When the current one is
            // locked, a rewarded ad is offered, and only success unlocks and loads it. The two
            // other callbacks clear isClick so the player can try again.
            if (passlv > story.begin && story.type == 1)
            {
                bool isUnlock = userData.CheckBranchLevelUnlokck(story, passlv);
                if (!isUnlock)
                {
                    AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.Sidestory_NextLevel, (succ) => {
                        if (succ)
                        {
                            UIManager.CloseAllWindows();
                            // The level is re-read inside the callback rather than taken from
                            // passlv.
                            int toUnlockBranchLevel = UserData.Single.GetBranchCurrLevel(story);
                            UserData.Single.UnlockBranch(story, toUnlockBranchLevel);
                            DeltaDNAEventHelper.TrackRewardedVideoEvent(API.DdnaLevelId, AdsManager.ERewardVideoType.Sidestory_NextLevel.ToString(), UserData.RewardType.SideStory.ToString(), 1);
                            API.LoadBranchLevel(true);
                            UserData.Single.SendGameStartMt(0);
                        }
                        else
                        {
                            isClick = false;
                        }
                    }, () => {
                        isClick = false;
                    }, () => {
                        isClick = false;
                    });
                }
                else
                {
                    UIManager.CloseAllWindows();
                    API.LoadBranchLevel(true);
                    UserData.Single.SendGameStartMt(0);
                }
            } else if(userData.CheckBranchLevelUnlokck(story, story.begin))
            {
                UIManager.CloseAllWindows();
                API.LoadBranchLevel(true);
                UserData.Single.SendGameStartMt(0);
            }
        }
        else
        {
            // Collects type-1 branches whose current level is locked and that were never
            // first-passed. If none qualify, the second loop allows first-passed ones too.
            List<StoriesItems.StoriesItem> itemCache = Conf.storiesItems.list;
            List<StoriesItems.StoriesItem> tempItems = new List<StoriesItems.StoriesItem>();
            UserData data = UserData.Single;
            for (int i = 0; i < itemCache.Count; i++)
            {
                StoriesItems.StoriesItem tempConfig = itemCache[i];
                int passlv = data.GetBranchCurrLevel(tempConfig);
                if (tempConfig.type == 1 && !data.CheckBranchLevelUnlokck(tempConfig, passlv) && 
                    !data.IsFristPassBranch(tempConfig))
                {
                    tempItems.Add(tempConfig);
                }
            }
            if(tempItems.Count <= 0)
            {
                for (int i = 0; i < itemCache.Count; i++)
                {
                    StoriesItems.StoriesItem tempConfig = itemCache[i];
                    int passlv = data.GetBranchCurrLevel(tempConfig);
                    if (tempConfig.type == 1 && !data.CheckBranchLevelUnlokck(tempConfig, passlv))
                    {
                        tempItems.Add(tempConfig);
                    }
                }
            }
            // On levels flagged isBranchTip, one candidate is picked at random and shown.
            // Random.Range with int arguments excludes the upper bound, so the index stays inside
            // the list. StartGame is passed as the callback so the game continues afterwards.
            if(Define.sidestory == 1 && Conf.levelItems.Tem(Map.currRoomId).isBranchTip && tempItems.Count > 0)
            {
                Close();
                MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
                BranchShowView.Create(tempItems[UnityEngine.Random.Range(0, tempItems.Count)], StartGame);
            }
            else
            {
                Close();
                StartGame();
            }
        }
    }
    /// <summary>
    /// Picks where to go after a main-map win. A first pass of a storyType 1 room opens
    /// SingleOverView, and an earned skin goes to the dress scene. Otherwise it loads currLevel,
    /// which Init has already advanced.
    /// </summary>
    public void StartGame()
    {
        if (Define.gameFlow == 0)
        {
            API.LoadSceneAnysc(API.Scene.DRESSSCENE, () => {
                API.LoadDress();
            });
        }
        else
        {
            if (Map.currRoomId == 1002)
            {
                VivoPrivilegeManager.IsShowPrivilege();
            }
            LevelItems.LevelItem levelConfig = Conf.levelItems.Tem(Map.currRoomId);
            if (levelConfig.storyType == 1 &&
                UserData.Single.IsFirstPass(Map.currRoomId))
            {
                UIManager.CloseWindow<ResultBView>();
                UIManager.OpenWindow<SingleOverView>(-1, null, levelConfig);
            }
            else if (UserData.isLevelGetSkin)
            {
                API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
            }
            else
            {
                UIManager.CloseWindow<MainView>();
                // A non-null result means the room loaded, so this view closes and the start
                // events go out. isClick is cleared either way so Continue works again after a
                // failed load.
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
    }
    //回到主页
    private void OnHome(GameObject go)
    {
        // Blocks repeat presses. The interstitial is requested before the scene load starts.
        if (isClickHome)
            return;
        isClickHome = true;
        AdsManager.ShowInterstitialAds(AdsManager.EInserType.SuccessHome);
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }
    /// <summary>
    /// When time drops below zero, isClickDouble is released. This means Continue and Reset are
    /// blocked for about 1.1 s after a double press even if no ad callback arrives.
    /// </summary>
    void Update()
    {
        if (time > 0)
        {
            time -= Time.deltaTime;
            if(time < 0)
            {
                isClickDouble = false;
            }
        }
    }
    private void OnPlot(GameObject go)
    {
        // The branch-map flag is set before loading, so the dress scene is entered in branch mode.
        UserData.isBranchMap = true;
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }
    //看动画领取双倍奖励
    private void OnDouble(GameObject go)
    {
        // A repeat press during the ad, or any press after a paid double, shows a message instead
        // of another ad.
        if (isClickDouble || isDoubled)
        {
            MessageBox.Create(Common.GetString("10000"));
            return;
        }
        time = 1.1f;
        isClickDouble = true;
        // Records the max unlocked level for the ad system before the ad is requested.
        AdsManager.rewardVideoId = UserData.Single.maxUnlockLevel;
        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.LevelWin, (bool isSuccess) => {
            if (isSuccess)
            {
                //加金币
                GoldView.AddGold(pass_Level_Gold * (Define.Vedio_Double - 1), transform.Find("btns/Double/Gold").GetComponent<RectTransform>(),UserData.CoinChange.CoinDouble);
                isDoubled = true;
                // Greys the button so it visibly matches the isDoubled block.
                Utils.SetUIGrey(transform.Find("btns/Double"), true, true);
                DeltaDNAEventHelper.TrackRewardedVideoEvent(API.DdnaLevelId, AdsManager.ERewardVideoType.LevelWin.ToString(), UserData.RewardType.Coins.ToString(), pass_Level_Gold * (Define.Vedio_Double - 1));
            }
            else
            {
                isClickDouble = false;
            }
        }, () => {
            isClickDouble = false;
        });

    }
    //重玩
    private void OnReset(GameObject go)
    {
        // Ignored after a replay has started or while a double-reward ad is pending; isClickReset
        // is only cleared again by Init.
        if (isClickReset || isClickDouble)
            return;
        if (Define.interstitial_newPlacement == 1)
            AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelReplay);
        isClickReset = true;
        if (!UserData.isBranchMap)
        {
            // Undoes Init's level advance so the room just won is replayed. Branch maps leave
            // currLevel alone.
            UserData.Single.currLevel = Map.currRoomId;
        }
        // Windows are closed before the map reset and before MainView is reopened. The action map
        // then runs on the reset room.
        UIManager.CloseAllWindows();

        Map.Ins.Reset();
        UIManager.OpenWindow<MainView>();
        ActionMap.Ins.RunAction();
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
        MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.SUCCESS_RESET);
        DeltaDNAEventHelper.TrackLevelReplayEvent(Map.currRoomId);
        UserData.Single.SendGameStartMt(0);
    }
}
