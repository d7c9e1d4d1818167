using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared helpers: texts, sound, vibration, banner, share icon and package checks.
/// </summary>
public class Common
{
    public enum AdsPosition { Bottom }

    private static Dictionary<string, string> strings;

    /// <summary>
    /// The text of a key in Resources Conf/strings; an unknown key gives string.Empty.
    /// </summary>
    public static string GetString(string key)
    {
        if (strings == null)
        {
            strings = Conf.Load<Dictionary<string, string>>("Conf/strings");
        }
        string s;
        return key != null && strings.TryGetValue(key, out s) ? s : string.Empty;
    }

    /// <summary>
    /// Plays a SoundTemplate sound (looping when its row says so) and gives its id for stopping;
    /// -1 and nothing plays while the sound is switched off.
    /// </summary>
    public static int PlaySoundEffect(string key)
    {
        if (!Voice.GetVoice())
        {
            return -1;
        }
        SoundTemplate t = SoundTemplate.Tem(key);
        return WJSound2D.PlayEffect(key, t != null && t.IsLoop);
    }

    public static void StopSoundEffect(int id)
    {
        WJSound2D.StopEffect(id);
    }

    public static void SetSoundEffectVolume(int id, float volume)
    {
        WJSound2D.SetEffectVolume(id, volume);
    }

    /// <summary>Vibrates when the player has vibration on.</summary>
    public static void PlayUIImpactFeedback(UIImpactStyle style)
    {
        if (UserData.Single.isShake)
        {
            WJUtils.PlayImpact(style);
        }
    }

    public static void PlayUIImpactFeedback(int style)
    {
        PlayUIImpactFeedback((UIImpactStyle)style);
    }

    /// <summary>Shows the banner unless the ads were removed.</summary>
    public static void ShowBanner(AdsPosition pos)
    {
        if (!UserData.Single.isNoADS)
        {
            AdsManager.ShowBanner();
        }
    }

    /// <summary>Where the share icon is written for native share.</summary>
    public static string GetShareIconPath()
    {
        return Application.persistentDataPath + "/shareicon.png";
    }

    /// <summary>A domestic (China) ad build; not this package.</summary>
    public static bool IsDomesticAdPackage()
    {
        return false;
    }

    /// <summary>A build without in-app purchases; not this package.</summary>
    public static bool IsIapDisabled()
    {
        return false;
    }
}
