using UnityEngine;
using UnityEngine.U2D;
using System.Collections.Generic;

/// <summary>
/// 统一UGUI图集调用
/// </summary>
public class UGUIAtlas
{
    public enum AtlasType
    {
        Game,//游戏
    }

    /// <summary>
    /// 图集字典
    /// </summary>
    static Dictionary<AtlasType, SpriteAtlas> atlas = new Dictionary<AtlasType, SpriteAtlas>();

    /// <summary>
    /// 获取图集中图片
    /// </summary>
    /// <param name="type"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Sprite GetSprite(AtlasType type, string name)
    {
        // Each atlas is loaded from Resources at UI/Atlas/<enum name> on first request, then
        // served from this static cache for the rest of the process.
        if (!atlas.ContainsKey(type))
        {
            atlas[type] = Resources.Load<SpriteAtlas>("UI/Atlas/" + type.ToString());
        }

        return atlas[type].GetSprite(name);
    }
}
