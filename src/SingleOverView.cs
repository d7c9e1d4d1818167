/*
 * End-of-story popup. Init titles it with the level item's storyNum. "sure" plays a rewarded ad;
 * once an ad succeeds, the button is greyed, a 400-coin bonus is paid and the dress scene loads 2
 * s later. "cancel" appears after 2.5 s and goes straight to the dress scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MiniFramework;

public class SingleOverView : BaseView
{
    Text tittleTex;
    private void Awake()
    {
        var ok = transform.Find("sure");
        tittleTex = transform.Find("Tittle").GetComponent<Text>();
        ok.gameObject.SetActive(true);
        Utils.SetUIGrey(ok, false);
        // Local to Awake and captured by the click handler, so it lasts as long as this view.
        bool isPaid = false;
        EventHandle.RegistEvent<EventHandle.Click>(ok, (g) => 
        {
            // A tap starts an ad until one succeeds; that greys the button and pays the fixed
            // 400-coin bonus once.
            if (isPaid)
            {
                return;
            }
            AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.Gettips_StoryEnd, isSuccess => 
            {
                if (isSuccess)
                {
                    isPaid = true;
                    Utils.SetUIGrey(ok, true);
                    GoldView.AddGold(400,
                        ok.GetComponent<RectTransform>(),
                         UserData.CoinChange.Gettips_StoryEnd);
                    DeltaDNAEventHelper.TrackRewardedVideoEvent( API.DdnaLevelId,
                         AdsManager.ERewardVideoType.Gettips_StoryEnd.ToString(), UserData.RewardType.Coins.ToString(), 400);
                    StaticUtils.DelayToDo(this, 2, ()=> 
                    {
                        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
                    });
                    
                }
            });
            
        });
        var cancel = transform.Find("cancel");
        cancel.gameObject.SetActive(false);

        // Holds back the cancel button for 2.5 s.
        StaticUtils.DelayToDo(this, 2.5f, () => 
        {
            cancel.gameObject.SetActive(true);
        });
        EventHandle.RegistEvent<EventHandle.Click>(cancel, (g) => 
        {
            API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
        } );
    }

    public override void Init(params object[] args)
    {
        base.Init(args);
        // args[0] must be a LevelItems.LevelItem; any other type makes the as-cast null and the
        // storyNum access throw.
        LocalizatioTex.SetTex(tittleTex, string.Format(Common.GetString("10054"), (args[0] as LevelItems.LevelItem).storyNum));
    }
}
