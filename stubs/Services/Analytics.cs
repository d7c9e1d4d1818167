// Stands in for the DeltaDNA and AppsFlyer analytics SDKs: each event is logged with its values.
using UnityEngine;

public static class DeltaDNAEventHelper
{
    public static void TrackRewardedVideoEvent(int levelId, string type, string reward, int amount = 0)
    {
        TrackEvent("rewardedVideo", levelId, type, reward, amount);
    }

    public static void TrackLevelReplayEvent(int roomId) { TrackEvent("levelReplay", roomId); }

    public static void TrackGameEconomyEvent(int levelId, string balance, string currency, int amount, bool isGain, string reason)
    {
        TrackEvent("gameEconomy", levelId, balance, currency, amount, isGain, reason);
    }

    /// <summary>
    /// Events are only printed through Debug.Log; nothing is sent to an analytics service.
    /// </summary>
    public static void TrackEvent(string name, params object[] values)
    {
        Debug.Log("analytics: " + name + " " + string.Join(" ", values));
    }
}

public static class AppsFlyerEventHelper
{
    public static bool IsGarverenVersion() { return false; }
}
