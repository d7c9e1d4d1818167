/*
 * A dialog for when the player cannot afford something, offering 200 coins for watching a rewarded
 * ad. Awake finds the tip and finished nodes, wires the close and video buttons and fills in the
 * localized texts and coin amount. Init shows only the tip node each time the view opens. On a
 * successful ad the dialog closes and GoldView animates and adds the coins.
 */
using MiniFramework;
using NativeClient;
using UnityEngine;
using UnityEngine.UI;

public class CoinNotEnoughView : BaseView
{
    /// <summary>
    /// The same value is shown on the button, passed to GoldView and sent to tracking, so changing
    /// it here changes all three.
    /// </summary>
    private const int AddCoins = 200;
    private bool IsClick;
    private Transform TipNode;
    private Transform FinishedNode;
    private Text Tip1;
    private Text Tip2;
    private Text CoinTex;
    private RectTransform CoinIcon;

    #region MonoBehaviour

    private void Awake()
    {
        TipNode = transform.Find("Node/TipNode");
        FinishedNode = transform.Find("Node/FinishedNode");

        CoinIcon = TipNode.Find("CoinIcon/Image").GetComponent<RectTransform>();
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("Node/BG/Close"), OnClose);
        EventHandle.RegistEvent<EventHandle.Click>(TipNode.Find("GetButton/BG"), OnVideo);
        EventHandle.RegistEvent<EventHandle.Click>(FinishedNode.Find("Close/BG"), OnClose);

        CoinTex = TipNode.Find("CoinIcon/Text").GetComponent<Text>();
        Tip1 = TipNode.Find("Tip").GetComponent<Text>();
        Tip2 = FinishedNode.Find("Tip").GetComponent<Text>();

        LocalizatioTex.SetTex(this.Tip1, Common.GetString("10033"));
        LocalizatioTex.SetTex(this.Tip2, Common.GetString("10034"));
        this.CoinTex.text = AddCoins.ToString();
    }

    public override void Init(params object[] objects)
    {
        TipNode.gameObject.SetActive(true);
        FinishedNode.gameObject.SetActive(false);
    }
    #endregion

    #region Private Methods

    private void OnClose(GameObject go)
    {
        Close();
    }

    private void OnVideo(GameObject go)
    {
        // IsClick blocks a second ad request until the current one reports success, failure or the
        // second callback.
        if (IsClick)
            return;
        IsClick = true;
        AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.GetEnoughCoins, success =>
        {
            if (success)
            {
                IsClick = false;
                Close();
                // CoinIcon is the start point of the flying coins; GoldView reads its size and
                // position at once, before its animation starts. The coins are added only if a
                // GoldView instance exists.
                GoldView.AddGold(AddCoins, CoinIcon, UserData.CoinChange.CoinReward);
                DeltaDNAEventHelper.TrackRewardedVideoEvent(API.DdnaLevelId, AdsManager.ERewardVideoType.GetEnoughCoins.ToString(), UserData.RewardType.Coins.ToString(), AddCoins);
            }
            else
            {
                MessageBox.Create(Common.GetString("10026"));
                IsClick = false;
            }
        }, () =>
        {
            IsClick = false;
        }, null, true);

    }
    #endregion
}
