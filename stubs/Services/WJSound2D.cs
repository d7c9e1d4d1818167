// Stands in for the WJSound2D sound library: keeps ids, on/off and volumes, and logs what plays.
using System.Collections.Generic;
using UnityEngine;

public static class WJSound2D
{
    static int lastId;
    static bool effectOn = true;
    static Dictionary<int, float> playing = new Dictionary<int, float>();

    /// <summary>
    /// Returns the new effect's id (ids increase), or 0 while effects are off.
    /// </summary>
    public static int PlayEffect(string name, bool loop)
    {
        if (!effectOn) return 0;
        playing[++lastId] = 1f;
        Debug.Log("sound: effect " + name + (loop ? " (loop)" : "") + " #" + lastId);
        return lastId;
    }

    public static void StopEffect(int id) { playing.Remove(id); }

    public static void StopAllEffect() { playing.Clear(); }

    public static void SetEffectVolume(int id, float v)
    {
        if (playing.ContainsKey(id)) playing[id] = v;
    }

    public static void SetMusicOn(bool on) { Debug.Log("sound: music " + (on ? "on" : "off")); }

    public static void SetEffectOn(bool on)
    {
        effectOn = on;
        if (!on) playing.Clear();
    }
}
