/*
 * Runs the daily sign-in window for a seven-day coin ladder. Init takes today's index from args[0]
 * and builds one SignItem per child of "con": earlier days are marked claimed, today is claimable
 * and later days are locked. A plain or ad-doubled claim goes through AwardRefresh, which marks
 * the day, advances awardIndex and either offers the next day's reward through an ad or closes
 * after 2 s once all seven days are claimed. Update times out both ad click guards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MiniFramework;

public class SigninView: BaseView
{
    /// <summary>
    /// Coins per day, indexed by day - 1. "con" must not have more than seven children, the size of
    /// both arrays.
    /// </summary>
    private int[] awards = { 50, 100, 150, 200, 250, 300, 350 };
    private Widget.SignItem[] items = new Widget.SignItem[7];

    Transform doubleAward, award, nextAward, thanks;
    Text doubleText;
    private int awardIndex;

    public override void Init(params object[] args)
    {
        API.HideNewCrossHop(API.InfoType.Cross);
        base.Init(args);
        // args[0] must be a boxed int between 0 and 6.
        awardIndex = (int)args[0];

        doubleAward = transform.Find("btns/DoubleAward");
        doubleText = transform.Find("btns/DoubleAward/Gold").GetComponent<Text>();
        award = transform.Find("btns/Award");
        nextAward = transform.Find("btns/NextAward");
        thanks = transform.Find("btns/Thanks");

        EventHandle.RegistEvent<EventHandle.Click>(doubleAward, OnDoubleAward);
        EventHandle.RegistEvent<EventHandle.Click>(award, OnAward);
        EventHandle.RegistEvent<EventHandle.Click>(nextAward, OnNextAward);
        EventHandle.RegistEvent<EventHandle.Click>(thanks, OnThanks);
        var con = transform.Find("con");
        for (int i = 0; i < con.childCount; i++)
        {
            items[i] = Widget.SignItem.Create(con.GetChild(i));
            items[i].gold = awards[i];
            items[i].day = i + 1;
            // For example, awardIndex 2 marks days 1 and 2 as claimed, makes day 3 claimable and
            // locks days 4 to 7.
            items[i].state = i < awardIndex ? Widget.SignItem.State.HasAward : (i == awardIndex ? Widget.SignItem.State.Award : Widget.SignItem.State.Lock);

        }

        // For example, day 3 shows 150 * 2 = 300.
        doubleText.text = (awards[awardIndex] * 2).ToString();
        nextAward.gameObject.SetActive(false);
        thanks.gameObject.SetActive(false);
        UserData.Single.SendDailyReward(UserData.DailyReward.SHOW_VIEW);
    }

    void AwardRefresh()
    {
        items[awardIndex].state = Widget.SignItem.State.HasAward;
        doubleAward.gameObject.SetActive(false);
        award.gameObject.SetActive(false);
        UserData.Single.AwardSignin();
        // For example, claiming day 7 (index 6) makes the index 7, so no next-day offer appears
        // and the window closes after 2 s.
        awardIndex++;
        if (awardIndex <= 6)
        {
            items[awardIndex].state = Widget.SignItem.State.Award;
            nextAward.gameObject.SetActive(true);
            thanks.gameObject.SetActive(true);
        }
        else
        {
            StaticUtils.DelayToDo(this, 2, () => { Close(); });
        }
    }

    float doubleTime = 0;
    float awardTime;
    bool isClickDouble;
    bool isClickAward;

    /// <summary>
    /// Each timer releases its click guard 1.1 s after an ad request, even if the ad never reports
    /// back.
    /// </summary>
    private void Update()
    {
        if (doubleTime > 0)
        {
            doubleTime -= Time.deltaTime;
            if (doubleTime < 0)
            {
                isClickDouble = false;
            }
        }

        if (awardTime > 0)
        {
            awardTime -= Time.deltaTime;
            if (awardTime < 0)
            {
                isClickAward = false;
            }
        }
    }

    void OnDoubleAward(GameObject go)
    {
        if (isClickDouble)
        {
            MessageBox.Create(Common.GetString("10000"));
            return;
        }
        isClickDouble = true;
        doubleTime = 1.1f;
        UserData.Single.SendDailyReward(UserData.DailyReward.CLICK_DOUBLE_AWARD);
        AdsManager.rewardVideoId = UserData.Single.maxUnlockLevel;
        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.Gettips_StoryEnd, isSuccess =>
        {
            if (isSuccess)
            {
                // A successful ad pays double, flying the coins from the button's Gold child.
                GoldView.AddGold(
                    awards[awardIndex] * 2,
                     go.transform.Find("Gold").GetComponent<RectTransform>());
                UserData.Single.SendDailyReward(UserData.DailyReward.GET_DOUBLE_AWARD);

                AwardRefresh();
            }
        });
    }

    void OnAward(GameObject go)
    {
        UserData.Single.SendDailyReward(UserData.DailyReward.AWARD);
        // No guard is needed here: AwardRefresh hides this button at once.
        GoldView.AddGold(awards[awardIndex], items[awardIndex].icon.GetComponent<RectTransform>());
        AwardRefresh();
    }

    void OnNextAward(GameObject go)
    {
        if (isClickAward)
        {
            MessageBox.Create(Common.GetString("10000"));
            return;
        }
        isClickAward = true;
        awardTime = 1.1f;
        AdsManager.rewardVideoId = UserData.Single.maxUnlockLevel;
        UserData.Single.SendDailyReward(UserData.DailyReward.CLICK_NEXT_AWARD);
        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.SIGN_NEXT_AWARD, (isSuccess) =>
        {
            if (isSuccess)
            {
                GoldView.AddGold(awards[awardIndex],
                items[awardIndex].icon.GetComponent<RectTransform>());
                items[awardIndex].state = Widget.SignItem.State.HasAward;
                // On the last day the index stays at 6 rather than running past the array.
                if (awardIndex < 6)
                {
                    awardIndex++;
                    items[awardIndex].state = Widget.SignItem.State.Award;
                }

                nextAward.gameObject.SetActive(false);
                thanks.gameObject.SetActive(false);
                // Closes after 2 s and records one more sign-in for the extra day's reward.
                StaticUtils.DelayToDo(this, 2, () => { Close(); });
                UserData.Single.AwardSignin();
                UserData.Single.SendDailyReward(UserData.DailyReward.GET_NEXT_AWARD);
            }
        });
    }

    void OnThanks(GameObject go)
    {
        UserData.Single.SendDailyReward(UserData.DailyReward.NO_THANKS);
        Close();
    }
}
