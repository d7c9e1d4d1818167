/*
 * Runs the level-win result screen: it grants the win gold, shows skin or side-story reward
 * progress, and then offers Double, Continue, Finish, Reset and Home actions. Awake caches child
 * objects by path, wires the click handlers and subscribes to the cross-promo message. Init must
 * run for each win; it works out the reward state and advances the saved level, then calls
 * ShowBtns or schedules it, which reveals the action buttons after a delay. The isClick,
 * isClickDouble, isClickReset and isClickHome flags stop repeated taps, and the time countdown in
 * Update releases the Double lock. OnEnable, OnDisable and ShowCross place and remove the
 * cross-promo panel.
 */
using DG.Tweening;
using MiniFramework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Widget;

public class ResultCView : ResultBaseView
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
    private Text boxProTex;//宝箱
    private Image giftImg;
    private Animator giftAni;

    private MarkButton plotBtn;
    private RectTransform CrossPromo;

    /// <summary>
    /// Set by OnContinue and cleared only on paths that can let the player try again, such as a
    /// failed reward ad or a finished room load.
    /// </summary>
    private bool isClick;
    private bool isClickHome;
    /// <summary>
    /// Seconds left before Update clears isClickDouble; set to 1.1 by OnDouble.
    /// </summary>
    private float time;
    private bool isClickDouble;
    /// <summary>The double reward was paid for this win.</summary>
    private bool isDoubled;
    private bool isClickReset;
    /// <summary>
    /// Base win reward; Init sets it to 100 on branch maps and 50 otherwise before any gold is
    /// granted.
    /// </summary>
    private int pass_Level_Gold = 50;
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

        EventHandle.RegistEvent<EventHandle.Click>(homeBtn, OnHome);
        EventHandle.RegistEvent<EventHandle.Click>(contiune, OnContinue);
        EventHandle.RegistEvent<EventHandle.Click>(finishBtn, OnFinish);
        EventHandle.RegistEvent<EventHandle.Click>(reset, OnReset);
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("SingleContinue"), OnContinue);
        EventHandle.RegistEvent<EventHandle.Click>(doubleBtn, OnDouble);
        EventHandle.RegistEvent<EventHandle.Click>(plotBtn.transform, OnPlot);
        // OnEnable also listens for this message, so the cross-promo can be requested again while
        // the view is already active; OnDestroy removes the listener.
        MsgHandle.Instance.Add(Define.Msg.SHOW_RESULT_CROSS, OnEnable);

        // Loops forever (-1) at a linear pace, one full turn every 3 seconds.
        transform.Find("goldBg").DOLocalRotate(new Vector3(0f, 0f, 360f), 3f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
    }

    public override void Init(params object[] args)
    {
        base.Init(args);
        UserData userData = UserData.Single;

        Common.PlaySoundEffect("SFX:win");
        GoldView.Show();

        doubleBtn.gameObject.SetActive(false);
        contiune.gameObject.SetActive(false);
        finishBtn.gameObject.SetActive(false);
        reset.gameObject.SetActive(false);

        homeBtn.gameObject.SetActive(false);

        skinProgress.transform.parent.gameObject.SetActive(true);
        // The box effect starts where the skin progress bar sits, so the later DOLocalMoveX slides
        // it from there to x 0.
        boxEff.localPosition = skinProgress.transform.parent.localPosition;

        boxEff.gameObject.SetActive(false);
        giftImg.gameObject.SetActive(false);
        giftAni.gameObject.SetActive(false);
        continueVedio.gameObject.SetActive(false);

        plotBtn.markActive = !userData.isBranchMark;
        // The plot button appears only with side stories enabled, outside a branch map, and once
        // the branch unlock level has been reached, and then only if the branch was opened or the
        // player is past that level.
        plotBtn.active = Define.sidestory == 1 && !UserData.isBranchMap && userData.maxUnlockLevel >= Define.unlockBranchId + 1 && (userData.isBranchOpened || userData.maxUnlockLevel > Define.unlockBranchId + 1);

        if (userData.isCheckIns && Define.interstitial_newPlacement == 0)
        {
            StartCoroutine(DelayIns());
        }

        // Branch map path: pays a larger reward, records branch progress and shows box progress
        // instead of the skin bar.
        if (UserData.isBranchMap)
        {
            pass_Level_Gold = 100;
            skinProgress.transform.parent.gameObject.SetActive(false);
            boxEff.gameObject.SetActive(false);
            girlImg.gameObject.SetActive(false);
            StoriesItems.StoriesItem currBranchTemplete = UserData.currBranchTemplete;
            ItemTemplate skinData = ItemTemplate.Tem(currBranchTemplete.gift);

            // Winning the branch's end room resets the branch record; any other room records a
            // pass at the current room.
            if (Map.currRoomId == currBranchTemplete.end)
            {
                userData.ResetBranch(currBranchTemplete);
            }
            else
            {
                userData.PassBranch(currBranchTemplete, Map.currRoomId);
            }

            int branchLevel = userData.GetBranchCurrLevel(currBranchTemplete);

            // Uses the same test OnContinue uses before asking for a reward video, so the video
            // icon marks a Continue that will need an ad.
            if (branchLevel > currBranchTemplete.begin && currBranchTemplete.type == 1 && !userData.CheckBranchLevelUnlokck(currBranchTemplete, branchLevel))
            {
                continueVedio.gameObject.SetActive(true);
            }


            // The box progress shows only while the branch gift skin is not owned and the branch
            // has not yet been first-passed; otherwise the girl image is shown.
            if (Define.sidestory == 1 && !userData.CheckIsOwn(skinData.key) && !userData.IsFristPassBranch(currBranchTemplete))
            {
                girlImg.gameObject.SetActive(false);
                boxImg.transform.parent.gameObject.SetActive(true);

                int cnt = userData.GetBranchPassCnt(currBranchTemplete);
                int maxCnt = userData.GetBranchProCnt(currBranchTemplete);

                // Finishing the branch marks the first pass, fills the box, unlocks the gift skin,
                // and after 2 seconds swaps the box for the gift animation before calling
                // ShowBtns, so the buttons wait 2 seconds plus DelayShowBtn's 2.5.
                if (Map.currRoomId == currBranchTemplete.end)
                {
                    userData.FristPassBranch(currBranchTemplete);
                    boxImg.fillAmount = 1f;
                    boxProTex.text = maxCnt + "/" + maxCnt;

                    userData.UnLock(skinData);
                    userData.SendGetSkin(skinData.key, skinData.BuyType, UserData.SkinSource.BRANCH);

                    StaticUtils.DelayToDo(this, 2f, () =>
                    {
                        giftAni.gameObject.SetActive(true);
                        giftAni.SetTrigger("open");
                        boxImg.transform.parent.gameObject.SetActive(false);
                        giftImg.gameObject.SetActive(true);
                        giftImg.sprite = ResourceManager.GetSprite(skinData.Icon);
                        ShowBtns();
                    }, false);

                }
                else
                {
                    boxImg.fillAmount = userData.GetBranchProcess(currBranchTemplete);
                    boxProTex.text = cnt + "/" + maxCnt;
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
            // Main map path: every third level can award the active skin.
            pass_Level_Gold = 50;
            girlImg.gameObject.SetActive(true);
            boxImg.transform.parent.gameObject.SetActive(false);
            UserData.isLevelGetSkin = false;
            int currLevel = userData.currLevel;
            bool activeSkin = userData.CheckActiveItem();
            // Levels 1000, 1003, 1006 and so on give 0 and unlock the skin; for 1004, 4 % 3 = 1,
            // so no unlock happens.
            bool isOpenSkin = ((currLevel - 1000) % 3) == 0;
            if (isOpenSkin && userData.IsFirstPass(currLevel) && activeSkin)
            {
                // This path never calls ShowBtns itself; the buttons depend on ShowBtns being
                // called from elsewhere, for example with isHideSkinBtn.
                ItemTemplate item = userData.GetActiveItem();
                skinProgress.fillAmount = 1f;
                skinProgressTex.text = "100%";
                StaticUtils.DelayToDo(this, 0.5f, () =>
                {
                    boxEff.gameObject.SetActive(true);
                    skinProgress.transform.parent.gameObject.SetActive(false);
                    boxEff.DOLocalMoveX(0, 0.8f).OnComplete(() => {
                        boxEff.GetComponent<Animator>().Play("animation");

                        // DelaySkin waits another 1.3 seconds before opening ChangeSkinView, so
                        // the box animation has time to play.
                        StartCoroutine(DelaySkin(item));
                    }).SetDelay(0.5f);
                });
            }
            else
            {
                boxEff.gameObject.SetActive(false);
                if (activeSkin)
                {
                    // Progress is based on the highest unlocked level: 1005 gives 4 % 3 = 1, which
                    // is 33%, and 1006 gives 66%. 1004 gives 0 and the bar is hidden.
                    int step = (userData.maxUnlockLevel - 1001) % 3;
                    if (step == 0)
                    {
                        skinProgress.transform.parent.gameObject.SetActive(false);
                    }
                    else
                    {
                        skinProgress.fillAmount = step * 0.33f;
                        skinProgressTex.text = (step * 33) + "%";
                    }
                }
                else
                {
                    skinProgress.transform.parent.gameObject.SetActive(false);
                }
                ShowBtns();
            }


            // Refreshes the girl's Spine attachments 0.2 seconds after Init.
            StaticUtils.DelayToDo(this, 0.2f, spineChange.Refresh, false);
        }
        // The click locks are cleared on every Init, after ShowBtns has been scheduled, so taps
        // left over from an earlier showing are not carried into this one.
        isClick = false;
        isClickDouble = false;
        isDoubled = false;
        isClickHome = false;
        isClickReset = false;

        // The base reward is paid straight away; OnDouble later adds only the difference.
        GoldView.AddGold(pass_Level_Gold, goldTex.transform.parent.GetComponent<RectTransform>(), UserData.CoinChange.GameSuccess);
        Utils.SetUIGrey(transform.Find("btns/Double"), false);

        goldTex.text = pass_Level_Gold.ToString();
        doubleCntTex.text = "x" + Define.Vedio_Double;

        // The Double button shows the total: with a multiplier of 2, 50 × 2 = 100.
        int gold = pass_Level_Gold * Define.Vedio_Double;
        doubleValueTex.text = "" + gold;
        if (!UserData.isBranchMap)
        {
            // Picks the next main level before the player chooses. Once the unlocked count exceeds
            // maxLevelCnt, a story level or the second-to-last unlocked level leads to a random
            // level; otherwise play moves on by one. OnReset undoes this.
            if (userData.maxUnlockLevel - 1000 > userData.maxLevelCnt)
            {
                if (Conf.levelItems.Tem(userData.currLevel).storyType == 1 || userData.currLevel == userData.maxUnlockLevel - 1)
                {
                    userData.currLevel = Map.Ins.GetRandomLevel(userData.currLevel);
                }
                else
                {
                    userData.currLevel = userData.currLevel + 1;
                }
            }
            else
            {
                userData.currLevel = userData.currLevel + 1;
            }
        }
    }

    public override void ShowBtns(bool isHideSkinBtn = false)
    {
        if (isHideSkinBtn)
        {
            skinProgress.transform.parent.gameObject.SetActive(false);
        }
        StartCoroutine(DelayShowBtn());
    }
    /// <summary>
    /// Double appears at once; the other buttons appear after 2.5 seconds.
    /// </summary>
    IEnumerator DelayShowBtn()
    {
        doubleBtn.gameObject.SetActive(true);
        yield return new WaitForSeconds(2.5f);

        // On a branch map, at or past the end room, Finish replaces Continue.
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
        // Home shows only when gameFlow is 1; Reset always shows.
        homeBtn.gameObject.SetActive(Define.gameFlow == 1);
        reset.gameObject.SetActive(true);
    }
    IEnumerator DelayIns()
    {
        yield return new WaitForSeconds(0.3f);
        AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelWin);
    }
    /// <summary>
    /// Passes the skin item through unchanged as ChangeSkinView's parameter.
    /// </summary>
    IEnumerator DelaySkin(object skinItem)
    {
        yield return new WaitForSeconds(1.3f);
        UIManager.OpenWindow<ChangeSkinView>(_onOpened: null, _param: skinItem);
    }

    private void OnFinish(GameObject go)
    {
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }

    private void OnContinue(GameObject go)
    {
        // Also blocked while the Double reward ad is in progress, so two ad flows cannot overlap.
        if (isClick || isClickDouble) return;
        isClick = true;

        if (Define.interstitial_newPlacement == 1)
        {
            AdsManager.ShowInterstitialAds(AdsManager.EInserType.NextLevel);//下一关
        }

        if (UserData.isBranchMap)
        {
            UserData userData = UserData.Single;
            StoriesItems.StoriesItem currBranchTemplete = UserData.currBranchTemplete;
            MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.BRANCH_NEXT);
            int branchLevel = userData.GetBranchCurrLevel(currBranchTemplete);
            // For a type 1 branch past its first level, the next level needs an unlock. If it is
            // still locked, a reward video is offered.
            if (branchLevel > currBranchTemplete.begin && currBranchTemplete.type == 1)
            {
                bool isUnlock = userData.CheckBranchLevelUnlokck(currBranchTemplete, branchLevel);
                if (!isUnlock)
                {
                    // On success the level is unlocked and loaded. On failure, and in either of
                    // the other two callbacks, isClick is cleared so Continue can be tapped again.
                    AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.Sidestory_NextLevel, (bool succ) =>
                    {
                        if (succ)
                        {
                            UIManager.CloseAllWindows();
                            int currLevel = UserData.Single.GetBranchCurrLevel(currBranchTemplete);
                            UserData.Single.UnlockBranch(currBranchTemplete, currLevel);

                            DeltaDNAEventHelper.TrackRewardedVideoEvent(API.DdnaLevelId, AdsManager.ERewardVideoType.Sidestory_NextLevel.ToString(), UserData.RewardType.SideStory.ToString(), 1);
                            API.LoadBranchLevel(true);
                            UserData.Single.SendGameStartMt();
                        }
                        else
                        {
                            isClick = false;
                        }
                    }, () =>
                    {
                        isClick = false;
                    }, () =>
                    {
                        isClick = false;
                    });
                }
                else
                {
                    UIManager.CloseAllWindows();
                    API.LoadBranchLevel(true);
                    UserData.Single.SendGameStartMt();
                }
            }
            else if (userData.CheckBranchLevelUnlokck(currBranchTemplete, currBranchTemplete.begin))
            {
                UIManager.CloseAllWindows();
                API.LoadBranchLevel(true);
                UserData.Single.SendGameStartMt();
            }
        }
        else
        {
            List<StoriesItems.StoriesItem> items = Conf.storiesItems.list;
            List<StoriesItems.StoriesItem> branchItems = new List<StoriesItems.StoriesItem>();
            UserData userData = UserData.Single;


            // Candidate branches for a teaser: type 1, current level still locked and not yet
            // first-passed.
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                int branchLevel = userData.GetBranchCurrLevel(item);
                if (item.type == 1 && !userData.CheckBranchLevelUnlokck(item, branchLevel) && !userData.IsFristPassBranch(item))
                {
                    branchItems.Add(item);
                }
            }

            // If no branch qualifies, the first-pass condition is dropped so finished but locked
            // branches can still be offered.
            if (branchItems.Count <= 0)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    int branchLevel = userData.GetBranchCurrLevel(item);
                    if (item.type == 1 && !userData.CheckBranchLevelUnlokck(item, branchLevel))
                    {
                        branchItems.Add(item);
                    }
                }
            }

            // A teaser appears only when side stories are on, the level just won is flagged
            // isBranchTip, and at least one candidate exists.
            if (Define.sidestory == 1 && Conf.levelItems.Tem(Map.currRoomId).isBranchTip && branchItems.Count > 0)
            {


                Close();
                MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
                // Picks one candidate at random; Random.Range with ints excludes the upper bound.
                // StartGame runs when the teaser finishes.
                BranchShowView.Create(branchItems[UnityEngine.Random.Range(0, branchItems.Count)], StartGame);

            }
            else
            {
                Close();
                StartGame();
            }
        }

    }

    public void StartGame()
    {
        // gameFlow 0 always returns to the dress scene instead of loading the next level.
        if (Define.gameFlow == 0)
        {
            API.LoadSceneAnysc(API.Scene.DRESSSCENE, () =>
            {
                API.LoadDress();
            });
        }
        else
        {
            if (Map.currRoomId == 1002)
            {
                VivoPrivilegeManager.IsShowPrivilege();
            }
            LevelItems.LevelItem levelItem = Conf.levelItems.Tem(Map.currRoomId);
            // The first pass of a story level opens SingleOverView for that level instead of
            // loading the next room.
            if (levelItem.storyType == 1 && UserData.Single.IsFirstPass(Map.currRoomId))
            {
                UIManager.CloseWindow<ResultBView>();
                UIManager.OpenWindow<SingleOverView>(_param: levelItem);
            }
            else if (UserData.isLevelGetSkin)
            {
                API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
            }
            else
            {
                UIManager.CloseWindow<MainView>();
                // Loads currLevel, which Init has already advanced. isClick is cleared whether or
                // not the load returned a room.
                Map.Ins.LoadRoom(UserData.Single.currLevel, true, (t) =>
                {
                    if (t != null)
                    {
                        UIManager.CloseWindow<ResultBView>();
                        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);

                        MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.SUCCESS_CONTINUE);
                        UserData.Single.SendGameStartMt();
                    }
                    isClick = false;
                });
            }
        }
    }
    private void OnHome(GameObject go)
    {
        if (isClickHome)
            return;
        isClickHome = true;
        AdsManager.ShowInterstitialAds(AdsManager.EInserType.SuccessHome);//主界面
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }

    private void Update()
    {
        // Example: time 1.1 drops by each frame's delta; once it goes below 0, isClickDouble is
        // cleared and the countdown stops.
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
        // Switches to branch mode before the dress scene loads.
        UserData.isBranchMap = true;
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }

    private void OnDouble(GameObject go)
    {
        // A pending or already paid double shows a message instead of starting another ad.
        if (isClickDouble || isDoubled)
        {
            MessageBox.Create(Common.GetString("10000"));
            return;
        }
        // Update clears isClickDouble about 1.1 seconds later even if no ad callback has arrived,
        // which frees Continue and Reset again.
        time = 1.1f;
        isClickDouble = true;
        AdsManager.rewardVideoId = UserData.Single.maxUnlockLevel;

        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.LevelWin, (isSuccess) =>
        {
            if (isSuccess)
            {
                // Pays only the extra part: 50 × (2 − 1) = 50 more, so together with Init's 50 the
                // total matches the 100 shown on the button.
                GoldView.AddGold(pass_Level_Gold * (Define.Vedio_Double - 1), transform.Find("btns/Double/Gold").GetComponent<RectTransform>(), UserData.CoinChange.CoinDouble);
                // Greyed out after success; isDoubled keeps it from paying again.
                isDoubled = true;
                Utils.SetUIGrey(transform.Find("btns/Double"), true);

                DeltaDNAEventHelper.TrackRewardedVideoEvent(API.DdnaLevelId, AdsManager.ERewardVideoType.LevelWin.ToString(), UserData.RewardType.Coins.ToString(), pass_Level_Gold * (Define.Vedio_Double - 1));
            }
            else
            {
                // A failed ad releases the lock so Double can be tried again.
                isClickDouble = false;
            }
        }, () => { 
            isClickDouble = false;
        });
    }

    private void OnReset(GameObject go)
    {
        // Refuses while a Double ad is in progress.
        if (isClickReset || isClickDouble)
        {
            return;
        }

        if (Define.interstitial_newPlacement == 1)
        {
            AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelReplay);
        }
        isClickReset = true;
        if (!UserData.isBranchMap)
        {
            // Undoes Init's level advance so the same room is replayed; branch maps keep their own
            // progress.
            UserData.Single.currLevel = Map.currRoomId;
        }
        UIManager.CloseAllWindows();
        Map.Ins.Reset();
        UIManager.OpenWindow<MainView>();
        ActionMap.Ins.RunAction();
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);

        MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.SUCCESS_RESET);
        DeltaDNAEventHelper.TrackLevelReplayEvent(Map.currRoomId);
        UserData.Single.SendGameStartMt();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Matches the subscription made in Awake.
        MsgHandle.Instance.Remove(Define.Msg.SHOW_RESULT_CROSS, OnEnable);
    }

    private void OnEnable()
    {
        // Runs 0.5 seconds after enabling, and again whenever SHOW_RESULT_CROSS arrives.
        Invoke(nameof(ShowCross), 0.5f);
    }

    private void OnDisable()
    {
        // Cancels a pending ShowCross so a hidden view cannot place the promo.
        CancelInvoke(nameof(ShowCross));
        API.HideNewCrossHop(API.InfoType.FeedList);
    }

    private void ShowCross()
    {
        // The delayed call can arrive after the object was deactivated.
        if (!gameObject.activeSelf)
        {
            return;
        }

        // No promo is shown while the skin change window is open.
        if (UIManager.IsActiveWindow<ChangeSkinView>())
        {
            return;
        }

        API.ShowNewCrossForCenterBottomHop(2, CrossPromo, API.InfoType.FeedList);
    }
}
