/*
 * Data holders for one level's server config: its id, the minimum app version, and its
 * downloadable resource entries.
 */
using System.Collections.Generic;

/// <summary>
/// 关卡配置
/// </summary>
public class LevelConfig
{
    public int id;
    public string min_app_version;
    public List<LevelResources> resources = new List<LevelResources>();
}

/// <summary>
/// 关卡资源
/// </summary>
public class LevelResources
{
    public string url;
    public int compressed;
    public string md5;
}
