/*
 * Reads and writes string and int settings through Unity's PlayerPrefs, returning the caller's
 * default for a missing key and saving to disk on every write.
 */
using UnityEngine;

/// <summary>
/// Saved key/value settings over PlayerPrefs.
/// </summary>
public class GameSetting
{
    public static string GetConfig(string key, string def)
    {
        return PlayerPrefs.GetString(key, def);
    }

    public static int GetConfig_Int(string key, int def)
    {
        return PlayerPrefs.GetInt(key, def);
    }

    public static void SetConfig(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        // Saving right away keeps the value even if the app is killed before quitting normally.
        PlayerPrefs.Save();
    }

    public static void SetConfig(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}
