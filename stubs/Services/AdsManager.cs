// Stands in for the ads SDK: a rewarded video reports watched after half a second of game time (a test may set another outcome); interstitials, banners and cross promos log.
using System;
using UnityEngine;

public static class AdsManager
{
    public enum ERewardVideoType
    {
        GetEnoughCoins, GetSkin_levelEnd, GetSkin_shop, GetFurniture_shop, Gettips_StoryEnd, LevelWin,
        Revive, SideStory, Sidestory_NextLevel, SIGN_NEXT_AWARD, ThirdOption,
    }

    public enum EInserType { LevelWin, LevelFail, LevelReplay, NextLevel, SuccessHome, ReliveHome, CoinsRevive_accept, CoinsRevive_reject }

    /// <summary>
    /// Cross-promo slots of the home message HOME_CROSS (0 home, 1 level list, 3 dress up, 4 download).
    /// </summary>
    public enum EResultPosition { branchCard = 2 }

    /// <summary>
    /// What the next rewarded videos do; tests set it (Watched by default).
    /// </summary>
    public enum ERewardOutcome { Watched, Failed, Closed }

    public static ERewardOutcome RewardOutcome = ERewardOutcome.Watched;

    /// <summary>
    /// The level the next rewarded video is for (analytics).
    /// </summary>
    public static int rewardVideoId;

    public static bool IsBannerShown;

    /// <summary>
    /// After 0.5 s of game time: Watched calls callback(true), Failed callback(false) then onError, Closed onClose.
    /// </summary>
    public static void ShowRewardAds(ERewardVideoType type, Action<bool> callback, Action onClose = null, Action onError = null, bool isLoading = false)
    {
        ERewardOutcome outcome = RewardOutcome;
        Debug.Log("ads: rewarded video " + type + " (level " + rewardVideoId + ")");
        ServiceClock.After(0.5f, () =>
        {
            Debug.Log("ads: rewarded video " + type + " " + outcome);
            if (outcome == ERewardOutcome.Watched) callback?.Invoke(true);
            else if (outcome == ERewardOutcome.Failed) { callback?.Invoke(false); onError?.Invoke(); }
            else onClose?.Invoke();
        });
    }

    public static void ShowInterstitialAds(EInserType type, Action done = null)
    {
        Debug.Log("ads: interstitial " + type);
        done?.Invoke();
    }

    public static void ShowBanner()
    {
        if (!IsBannerShown) Debug.Log("ads: banner shown");
        IsBannerShown = true;
    }

    public static void HideBanner()
    {
        if (IsBannerShown) Debug.Log("ads: banner hidden");
        IsBannerShown = false;
    }

    public static void ShowCrossPromo(int position, RectTransform area, string infoType)
    {
        Debug.Log("ads: cross promo " + infoType + " at " + position);
    }

    public static void HideCrossPromo(string infoType) { Debug.Log("ads: cross promo " + infoType + " hidden"); }
}
