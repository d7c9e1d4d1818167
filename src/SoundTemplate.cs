using System.Collections.Generic;
using System.Text;

/// <summary>
/// The sounds the game plays, keyed "group:name" (SFX: for levels and results, Common: for
/// the UI).
/// </summary>
public class SoundTemplate
{
    public string key;
    /// <summary>Plays until stopped.</summary>
    public bool IsLoop;

    protected static Dictionary<string, SoundTemplate> msData = new Dictionary<string, SoundTemplate>();
    protected static bool msIsInit = false;

    public static Dictionary<string, SoundTemplate> Dic()
    {
        if (!msIsInit)
        {
            msIsInit = true;
            SoundTemplate s;
            s = new SoundTemplate();
            s.key = "Common:button"; s.IsLoop = false; msData.Add(s.key, s);
            s = new SoundTemplate();
            s.key = "SFX:win"; s.IsLoop = false; msData.Add(s.key, s);
            s = new SoundTemplate();
            s.key = "SFX:right"; s.IsLoop = false; msData.Add(s.key, s);
            s = new SoundTemplate();
            s.key = "SFX:wrong"; s.IsLoop = false; msData.Add(s.key, s);
            s = new SoundTemplate();
            s.key = "SFX:changefamily"; s.IsLoop = false; msData.Add(s.key, s);
            s = new SoundTemplate();
            s.key = "SFX:walk"; s.IsLoop = true; msData.Add(s.key, s);
            s = new SoundTemplate();
            s.key = "SFX:cry"; s.IsLoop = false; msData.Add(s.key, s);
        }
        return msData;
    }

    /// <summary>The sound with the key, or null. Its parts are joined with ":", so Tem("SFX", "win") finds "SFX:win".</summary>
    public static SoundTemplate Tem(params object[] keys)
    {
        Dic();
        StringBuilder k = new StringBuilder(keys[0].ToString());
        for (int i = 1; i < keys.Length; i++)
            k.Append(":").Append(keys[i].ToString());
        SoundTemplate tem;
        msData.TryGetValue(k.ToString(), out tem);
        return tem;
    }
}
