// Stands in for the consent (Gdpr, GdprInit, TopGdprTips), remote config (RenveVanHelper) and store channel (VivoPrivilegeManager) SDKs.
using System;
using UnityEngine;

public static class Gdpr
{
    /// <summary>
    /// Env GAME_EU=1 places the player in the EU (default not).
    /// </summary>
    public static bool IsEu() { return Environment.GetEnvironmentVariable("GAME_EU") == "1"; }

    /// <summary>
    /// Shows consent page `page`; the player accepts at once: onEvent(page, "accept"), then onAccept.
    /// </summary>
    public static void ChangeToThis(int page, Action onAccept, Action<int, string> onEvent)
    {
        Debug.Log("consent: page " + page + " accepted");
        onEvent?.Invoke(page, "accept");
        onAccept?.Invoke();
    }
}

public static class GdprInit
{
    public static bool GDPRChecked;

    public static void Init() { GDPRChecked = true; }
}

public static class TopGdprTips
{
    public static bool isshow = true;
}

public static class RenveVanHelper
{
    public static bool inited;

    /// <summary>
    /// Ready after env GAME_CONFIG_SECONDS of game time (default 3): sets inited, then calls onReady.
    /// </summary>
    public static void Init(Action onReady)
    {
        Debug.Log("remote config: start");
        string seconds = Environment.GetEnvironmentVariable("GAME_CONFIG_SECONDS");
        ServiceClock.After(string.IsNullOrEmpty(seconds) ? 3f : float.Parse(seconds, System.Globalization.CultureInfo.InvariantCulture), () =>
        {
            inited = true;
            onReady();
        });
    }

    /// <summary>
    /// The player's A/B group: env GAME_ABGROUP (default "0").
    /// </summary>
    public static string GetConversion()
    {
        string group = Environment.GetEnvironmentVariable("GAME_ABGROUP");
        return string.IsNullOrEmpty(group) ? "0" : group;
    }
}

public static class VivoPrivilegeManager
{
    public static void IsShowPrivilege() { Debug.Log("channel: show privilege"); }

    public static void IsFirstInShowPrivilege() { Debug.Log("channel: first-in privilege"); }
}
