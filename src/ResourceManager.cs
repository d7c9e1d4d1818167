/*
 * Static loader that maps asset paths to bundle ids through assPath and falls back to Resources.
 * Init loads bundles 10001 and 10003, caching 10003's sprites. GetSprite checks that cache before
 * UI/Texture in Resources. LoadResources loads prefixed UI/Prefab paths from bundles when listed,
 * and reports load failures through a message box.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Load more resource
/// </summary>
public class ResourceManager
{
    /// <summary>
    /// Keys are full paths including suffix; LoadResources only looks up keys beginning
    /// "UI/Prefab/", which among these is only the StoriesView entry.
    /// </summary>
    public static Dictionary<string, int> assPath = new Dictionary<string, int>
    {
        {"Room",0},
        {"Conf",-1},
        {"UI/Prefab/StoriesView.prefab",10001},
        {"UI/Texture/branchIcon",-1}
    };

    private static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    public static void Init()
    {
        ResManager.LoadRes(10001, false, ResManager.LoadResType.Other, ResManager.BranchCode.None, null, null,null, true);
        ResManager.LoadRes(10003, false, ResManager.LoadResType.Other, ResManager.BranchCode.None, (int id, AssetBundle ab) =>{
            Sprite[] sp = ab.LoadAllAssets<Sprite>();
            for (int i = 0; i < sp.Length; i++)
            {
                // A sprite named "a" is stored as "branchIcon/a", so GetSprite("branchIcon/a")
                // finds it; a repeated name overwrites the earlier sprite.
                sprites["branchIcon/" + sp[i].name] = sp[i];
            }
        },null,null, true);
    }

    private static System.Action<int, AssetBundle> ahs;

    public static Sprite GetSprite(string path)
    {
        Sprite sp;
        if (sprites.TryGetValue(path, out sp))
        {
            return sp;
        }

        // On a cache miss the path is loaded from Resources under UI/Texture.
        return Resources.Load<Sprite>(string.Format("UI/Texture/{0}", path));
    }


    public static void LoadResources<T>(string path, UnityAction<T> success) where T : Object
    {
		int value = 0;
		string suffix = string.Empty;
		// Only GameObject and Transform requests get ".prefab", so
		// LoadResources<GameObject>("StoriesView") finds id 10001 and then loads the asset
		// "StoriesView" from that bundle.
		if (typeof(GameObject) == typeof(T) || typeof(Transform) == typeof(T)) {
			suffix = ".prefab";
		}

		if (assPath.TryGetValue ("UI/Prefab/"+path+suffix, out value)) {
			ResManager.LoadRes(value, false, ResManager.LoadResType.Other, ResManager.BranchCode.None,(int id, AssetBundle ab) => {
				success( ab.LoadAsset(path, typeof(T))as T);
			},null, (ResManager.FailedType t) =>
			{
				// Each failure type shows its own message text, looked up through
				// Common.GetString.
				if (t == ResManager.FailedType.NetNotReachable)
				{
					MessageBox.Create(Common.GetString("10013"));
				}
				else if (t == ResManager.FailedType.LowVersion)
				{
					MessageBox.Create(Common.GetString("10039"));
				}
				else
				{
					MessageBox.Create(Common.GetString("10040"));
				}
			}, true);
		} else {
			// Unlisted paths load synchronously from Resources without the suffix, and success
			// runs at once, with null if nothing is found.
			success( Resources.Load<T>("UI/Prefab/"+path));
		}
    }
}
