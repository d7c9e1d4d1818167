/*
 * Runs the revive popup after a failed choice: a 5-second countdown with gold, video, decline and
 * home options. Update drives the countdown. At 2 s it reveals the decline button and, for
 * gameFlow 1, the home button; at 0 it tags GAMEOVER_NEXT and calls Over. The gold and video paths
 * close GameOverView and run a mask transition. Under cover of the mask they reset ActionMap to
 * its mark and close the popup. Over either loads the dress scene or resets the map and reopens
 * MainView. isPlaying pauses the countdown while a revive is pending.
 */
using MiniFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RelifeView : BaseView
{
    Image timeImg;
    Text timeValue;

    Transform goldImg;
    Transform videoImg;
    Transform thanksImg;
    Transform homeBtn;

    /// <summary>
    /// Set by the field initializer, not by Init. The 5f in Update's fill fraction matches it.
    /// </summary>
    float reliveTime = 5f;
    bool isPlaying;

    public override void Init(params object[] args)
    {
        base.Init(args);

        timeImg = transform.Find("Time").GetComponent<Image>();
        timeValue = transform.Find("Time/Text").GetComponent<Text>();
        goldImg = transform.Find("Gold");
        videoImg = transform.Find("Video");
        thanksImg = transform.Find("Thanks");
        homeBtn = transform.Find("Home");

        EventHandle.RegistEvent<EventHandle.Click>(goldImg, OnGoldRelife);
        EventHandle.RegistEvent<EventHandle.Click>(videoImg, OnVideoRelife);
        EventHandle.RegistEvent<EventHandle.Click>(thanksImg, OnThanks);
        EventHandle.RegistEvent<EventHandle.Click>(homeBtn, OnHome);

        // The gold button shows only when RVrevive_only is 0 and the player has at least
        // Relive_cost gold.
        goldImg.gameObject.SetActive(Define.RVrevive_only == 0);
        thanksImg.gameObject.SetActive(false);
        homeBtn.gameObject.SetActive(false);

        if (UserData.Single.gold < Define.Relive_cost)
        {
            goldImg.gameObject.SetActive(false);
        }

        isPlaying = true;

        isClickGold = false;
    }

    void Update()
    {
        if (isPlaying && reliveTime > 0)
        {
            reliveTime -= Time.deltaTime;
            // For example, at reliveTime 1.9 the decline button appears. The text rounds up, so
            // 4.3 shows "5".
            if (reliveTime <= 2 && !thanksImg.gameObject.activeSelf)
            {
                thanksImg.gameObject.SetActive(true);
                homeBtn.gameObject.SetActive(Define.gameFlow == 1);
            }
            timeImg.fillAmount = reliveTime / 5f;
            timeValue.text = Mathf.Ceil(reliveTime).ToString();

            // Runs once, because on the next frame the reliveTime > 0 check fails.
            if (reliveTime <= 0)
            {
                MsgHandle.Instance.Dispatcher<UserData.GameStartType>(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.GAMEOVER_NEXT);
                if (UserData.Single.isCheckIns)
                {
                    AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelFail);
                }
                Over();
            }
        }

        // Counts down the lockout set by OnVideoRelife, which lasts 1.1 s.
        if (doubleClickTime > 0)
        {
            doubleClickTime -= Time.deltaTime;
        }
    }

    bool isClickGold = false;
    float doubleClickTime = 0;
    void OnGoldRelife(GameObject go)
    {
        if (isClickGold)
        {
            return;
        }

        // Set before spending so repeated taps cannot charge twice. The video path also sets it,
        // which blocks the gold button while an ad is running.
        isClickGold = true;
        isPlaying = false;

        UserData u = UserData.Single;
        u.gold -= Define.Relive_cost;
        DeltaDNAEventHelper.TrackGameEconomyEvent(API.DdnaLevelId, u.gold.ToString(), "Coin", Define.Relive_cost, false, UserData.CoinChange.CoinRelive.ToString());

        UIManager.CloseWindow<GameOverView>();

        MaskView.ShowMask(() =>
        {
            MsgHandle.Instance.Dispatcher<UserData.GameStartType>(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.FAILED_GOLD_RELIVE);
            // Runs inside the mask callback, while the screen is fully covered.
            u.SendGameStartMt(UserData.Single.ChooseId - 1);
            DeltaDNAEventHelper.TrackLevelReplayEvent(Map.currRoomId);
            ActionMap.Ins.ResetToMark();

            if (u.isCheckIns && Define.CoinsRevive_noInterstitial == 0)
            {
                AdsManager.ShowInterstitialAds(AdsManager.EInserType.CoinsRevive_accept);
            }
            Close();
        });
    }

    void OnVideoRelife(GameObject go)
    {
        if (doubleClickTime > 0)
        {
            return;
        }
        isClickGold = true;
        // Blocks repeat video taps for 1.1 s. Each failure callback below sets it back to 0.
        doubleClickTime = 1.1f;

        isPlaying = false;
        AdsManager.rewardVideoId = UserData.Single.maxUnlockLevel;
        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.Revive, (isSuccess) =>
         {
             if (isSuccess)
             {
                 UIManager.CloseWindow<GameOverView>();

                 MaskView.ShowMask(() =>
                 {
                     MsgHandle.Instance.Dispatcher<UserData.GameStartType>(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.FAILED_VEDIO_RELIVE);
                     UserData.Single.SendGameStartMt(UserData.Single.ChooseId - 1);
                     DeltaDNAEventHelper.TrackRewardedVideoEvent(API.DdnaLevelId, AdsManager.ERewardVideoType.Revive.ToString(), UserData.RewardType.Revive.ToString());
                     DeltaDNAEventHelper.TrackLevelReplayEvent(Map.currRoomId);

                     ActionMap.Ins.ResetToMark();
                     Close();
                 });
             }
             else
             {
                 // On a failed, closed or errored ad, the countdown resumes and both buttons work
                 // again.
                 isClickGold = false;
                 isPlaying = true;
                 doubleClickTime = 0;
             }
         }, () =>
         {
             isPlaying = true;
             isClickGold = false;
             doubleClickTime = 0;
         }, () =>
         {
             isPlaying = true;
             isClickGold = false;
             doubleClickTime = 0;
         }, true);
    }

    void OnThanks(GameObject go)
    {
        if (Define.gameFlow == 1)
        {
            MsgHandle.Instance.Dispatcher<UserData.GameStartType>(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.FAILED_NOTHANKS);
        }
        if (UserData.Single.isCheckIns)
        {
            AdsManager.ShowInterstitialAds(AdsManager.EInserType.CoinsRevive_reject);
        }
        Over();
    }

    void Over()
    {
        // Every window closes first, then the route is chosen by gameFlow.
        UIManager.CloseAllWindows();
        if (Define.gameFlow == 0)
        {
            //返回配装
            if (UserData.isBranchMap)
            {
                UserData.Single.ResetBranch(UserData.currBranchTemplete);
            }
            API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
        }
        else
        {
            //返回开始,直接重置地图
            UIManager.CloseAllWindows();
            // Replays from the start: the map resets and MainView reopens, and its Init resets the
            // HUD. The action then reruns and the start event is sent with 0.
            Map.Ins.Reset();
            UIManager.OpenWindow<MainView>();
            ActionMap.Ins.RunAction();
            DeltaDNAEventHelper.TrackLevelReplayEvent(Map.currRoomId);
            UserData.Single.SendGameStartMt(0);
        }
    }

    bool isClickHome = false;
    void OnHome(GameObject go)
    {
        if (isClickHome)
        {
            return;
        }
        // Keeps a second tap from loading the scene twice.
        isClickHome = true;
        AdsManager.ShowInterstitialAds(AdsManager.EInserType.ReliveHome);
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
    }
}
