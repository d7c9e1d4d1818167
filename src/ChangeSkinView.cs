/*
 * An end-of-level offer to unlock one item by watching a rewarded ad. Awake wires the Home, Change
 * and No Thanks buttons, records that the offer was shown and spins the background forever. Init
 * must then receive the ItemTemplate, which OnChange unlocks when the ad succeeds. A short timer
 * in Update and the ad callbacks together keep Change from starting a second ad. When the view is
 * destroyed it sends SHOW_RESULT_CROSS and reopens the result view.
 */
using MiniFramework;
using NativeClient;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChangeSkinView : BaseView
{
    private ItemTemplate it;
    private Image itemImg;

    float time;
    bool isClick;
    bool isClickHome;


    #region MonoBehaviour

    protected void Awake()
    {
        API.HideNewCrossHop(Define.mrec == 1 ? API.InfoType.enter_stage_win_menu : API.InfoType.level_finish);
        itemImg = transform.Find("item").GetComponent<Image>();

        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("Home"), OnHome);
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("btns/Change"), OnChange);
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("btns/NoThanks"), OnThanks);
        Common.PlaySoundEffect("SFX:win");

        UserData.Single.SendNewOutfifMT(UserData.NewOutfif.Show);
        var trs = transform.Find("goldBg");

        // One full turn every 3 seconds at constant speed; a loop count of -1 repeats it without
        // end.
        trs.DOLocalRotate(new Vector3(0, 0, 360), 3, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
    }

    public override void Init(params object[] args)
    {
        base.Init(args);
        // args[0] must be the ItemTemplate on offer; it is used later by OnChange.
        it = (ItemTemplate)args[0];
        itemImg.sprite = ResourceManager.GetSprite(it.Icon);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_RESULT_CROSS);
        API.OpenResultView(true);
    }

    /// <summary>
    /// Once set by a click, time counts down to below zero, and then the click lock is cleared even
    /// if no ad callback has arrived, e.g. 1.1 seconds after a tap.
    /// </summary>
    private void Update()
    {
        if (time > 0)
        {
            time -= Time.deltaTime;
            if (time < 0)
            {
                isClick = false;
            }
        }
    }
    #endregion

    #region -- Private Mothods

    private void OnChange(GameObject go)
    {
        // While an ad request is pending or within 1.1 seconds of the last tap, the tap only shows
        // a message.
        if (isClick)
        {
            MessageBox.Create(Common.GetString("10000"));
            return;
        }

        time = 1.1f;
        isClick = true;

        UserData.Single.SendNewOutfifMT(UserData.NewOutfif.Reward);
        // The first callback gets the ad result; the second clears the lock without unlocking
        // anything.
        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.GetSkin_levelEnd, success =>
        {
            if (success)
            {
                var userData = UserData.Single;
                userData.UnLock(it);
                // Sends the now equipped cloth, hair and shoes indices so the character can be
                // redrawn.
                MsgHandle.Instance.Dispatcher(Define.Msg.CHANGE_SKIN, userData.GetEquipDressIndex(UserData.DressType.cloth), userData.GetEquipDressIndex(UserData.DressType.hair), userData.GetEquipDressIndex(UserData.DressType.shoes));
                MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_DRESS_EFF, 5);

                // DressType 1 is reported as a skin; every other type is reported as furniture,
                // both for the server call and for tracking.
                if (it.DressType == 1)
                {
                    userData.SendGetSkin(it.key, 2, UserData.SkinSource.SETTLEMENT);
                }
                else
                {
                    userData.SendGetFurniture(it.key, 2, UserData.SkinSource.SETTLEMENT);
                }
                UserData.isLevelGetSkin = true;
                UserData.Single.SendNewOutfifMT(UserData.NewOutfif.RewardSuccess);
                DeltaDNAEventHelper.TrackRewardedVideoEvent(API.DdnaLevelId, AdsManager.ERewardVideoType.GetSkin_levelEnd.ToString(), it.DressType == 1 ? UserData.RewardType.Skin.ToString() : UserData.RewardType.Furniture.ToString(), 1);
                Close();
            }
            else
            {
                MessageBox.Create(Common.GetString("10026"));
                isClick = false;
            }
        }, () => { isClick = false; }, null, true);
    }

    private void OnHome(GameObject go)
    {
        // A one-way guard: once Home is tapped, later taps are ignored for the life of this view.
        if (isClickHome)
            return;
        isClickHome = true;

        MsgHandle.Instance.Dispatcher<bool>(Define.Msg.SHOW_OR_SHIDE_GOLD, true);
        UIManager.CloseAllWindows();
        UIManager.OpenWindow<HomeView>();
        Map.Ins.Reset();
    }

    private void OnThanks(GameObject go)
    {
        UserData.Single.SendNewOutfifMT(UserData.NewOutfif.NoThanks);
        Close();
    }
    #endregion

}
