/*
 * Base for scene behaviours: Awake, Start and OnDestroy are forwarded to overridable Super
 * methods. Unless ads are disabled, Start polls every two seconds and shows a banner at mAdPos
 * when the shared IsShowBanner flag is set and no ad is visible. Destroy kills all tweens and
 * stops 2D effects, and releasing Escape sends action 16.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PBase : MonoBehaviour
{
    public static bool IsShowBanner = false;/// 设为共有
    protected Common.AdsPosition mAdPos = Common.AdsPosition.Bottom;

    void Awake()
    {
        SuperAwake();
    }

    void Start()
    {
        SuperStart();
    }

    void OnDestroy()
    {
        SuperDestroy();
    }

    protected virtual void SuperAwake()
    {

    }

    protected virtual void SuperStart()
    {
        if (!UserData.Single.isNoADS)
        {
            // Invoked by method name, so renaming OnBannerShow stops the polling without an error.
            InvokeRepeating("OnBannerShow", 0, 2);
        }
    }

    protected virtual void SuperDestroy()
    {
        DOTween.KillAll(false);
        WJSound2D.StopAllEffect();
    }

    private void LateUpdate()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            WJUtils.CallAction_Void(16, string.Empty);
        }
    }

    protected void OnBannerShow()
    {
        if (!WJUtils.IsAdsVisible() && IsShowBanner)
        {
            ShowBanner();
        }
    }

    protected void ShowBanner()
    {
        Common.ShowBanner(mAdPos);
    }

    protected void HideAds()
    {
        WJUtils.HideAds();
    }

    protected void RemoveBanner()
    {
        WJUtils.RemoveAds();
    }

}
