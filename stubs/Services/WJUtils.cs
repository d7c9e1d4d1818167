// Stands in for the native bridge (WJUtils, haptics) and native share (NCUtils): answers as a plain phone and logs.
using UnityEngine;

public enum UIImpactStyle { Light }

public static class WJUtils
{
    public static bool IsIphoneXSeries() { return false; }

    public static bool IsAndroidNotchSupport() { return false; }

    public static bool IsIPad() { return false; }

    /// <summary>
    /// Whether a banner shows now (AdsManager.ShowBanner).
    /// </summary>
    public static bool IsAdsVisible() { return AdsManager.IsBannerShown; }

    public static void HideAds() { AdsManager.HideBanner(); }

    public static void RemoveAds()
    {
        Debug.Log("ads: removed");
        AdsManager.IsBannerShown = false;
    }

    public static void OpenURL(string url, bool inApp) { Debug.Log("native: open url " + url + (inApp ? " (in app)" : "")); }

    public static void CallAction_Void(int action, string arg) { Debug.Log("native: action " + action + " " + arg); }

    public static void PlayImpact(UIImpactStyle style) { Debug.Log("native: impact " + style); }
}

/// <summary>
/// Native share. Global, as HomeView calls it without importing NativeClient.
/// </summary>
public static class NCUtils
{
    public static void ShareMore(string text, string url, string imagePath)
    {
        Debug.Log("native: share \"" + text + "\" " + url + " " + imagePath);
    }
}

namespace NativeClient
{
    /// <summary>
    /// The SDK's namespace, imported by some views.
    /// </summary>
    internal static class NativeClientNamespace { }
}
