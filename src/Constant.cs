using System;
using UnityEngine;

/// <summary>
/// The build's settings, read once from Resources Conf/Constant.
/// </summary>
[Serializable]
public class Constant
{
    public string serverUrl;
    /// <summary>The last level id whose prefab ships with the game; later ones are downloaded.</summary>
    public int BuildLevelID;
    public string PackageName;

    private static Constant ins;

    public static Constant Get()
    {
        if (ins == null)
        {
            ins = JsonUtility.FromJson<Constant>(Resources.Load<TextAsset>("Conf/Constant").text);
        }
        return ins;
    }
}
