using UnityEngine;

/// <summary>
/// The sound and music switches, saved in PlayerPrefs (on by default).
/// </summary>
public class Voice
{
    private const string VoiceKey = "Voice";
    private const string MusicKey = "Music";

    public static bool GetVoice()
    {
        return PlayerPrefs.GetInt(VoiceKey, 1) == 1;
    }

    public static void SetVoice(bool isOn)
    {
        PlayerPrefs.SetInt(VoiceKey, isOn ? 1 : 0);
        PlayerPrefs.Save();
        WJSound2D.SetEffectOn(isOn);
    }

    public static bool GetMusic()
    {
        return PlayerPrefs.GetInt(MusicKey, 1) == 1;
    }

    /// <summary>Turns the music on or off; isSave also keeps the choice.</summary>
    public static void SetMusic(bool isOn, bool isSave)
    {
        if (isSave)
        {
            PlayerPrefs.SetInt(MusicKey, isOn ? 1 : 0);
            PlayerPrefs.Save();
        }
        WJSound2D.SetMusicOn(isOn);
    }
}
