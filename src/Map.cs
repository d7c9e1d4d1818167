/*
 * Builds the playable level under the SceneRoot child. It picks a level id, reads that level's
 * JSON config, and gets the prefab from Resources, built-in data or a downloaded asset bundle. It
 * then instantiates the prefab and hands the new transform to the caller's callback. In edit mode
 * it skips config and bundles and loads straight from Resources. The static currRoomId,
 * selectIcons and loadView are shared, and Ins is set in Awake for outside access. After a bundle
 * load, bundles far from the current level are freed, and two GetRandomLevel helpers pick level
 * ids.
 */
using LitJson;
using MiniFramework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Map : MonoBehaviour
{
    /// <summary>
    /// Id of the level last instantiated. It starts at the first main level, 1001, and both load
    /// paths overwrite it.
    /// </summary>
    public static int currRoomId = 1001;
    public static Map Ins;
    /// <summary>
    /// Copied from the RelationRes component of each instantiated level, so it follows whichever
    /// level was instantiated last.
    /// </summary>
    public static Sprite[] selectIcons;
    private Transform sceneRoot;

    /// <summary>
    /// 关卡配置信息
    /// </summary>
    private JsonData tempJd;
    /// <summary>
    /// Progress window shared by the check and load steps. It is opened on the first progress
    /// report below 1, and reset to null on finish or failure so the next load opens a fresh one.
    /// </summary>
    private static ResLoadView loadView;

    private void Awake()
    {
        // Every loaded level is parented to, and cleared from, this direct child named SceneRoot.
        sceneRoot = transform.Find("SceneRoot");
        Ins = this;
    }

    #region 加载关卡
    /// <summary>
    /// 加载房间
    /// </summary>
    /// <param name="roomId">房间ID</param>
    /// <param name="isPlayLogic">是否播放逻辑</param>
    public void LoadRoom(int roomId = -1, bool isPlayLogic = false, UnityAction<Transform> callback = null)
    {
        if (!ActionMap.isEdit)
        {
            int _loadingLevel;
            UserData ud = UserData.Single;
            // Ids below 2000 are main levels indexed from 1001; -1 means the saved current level.
            // E.g. roomId -1 with currLevel 1015 reads levels[14].
            if (roomId < 2000)
            {
                _loadingLevel = roomId == -1 ? ud.currLevel : roomId;
                // Wraps past the last main level. With maxLevelCnt 50, id 1051 gives index 50, one
                // past the end, so it falls back to 1001.
                if (_loadingLevel - 1001 >= ud.maxLevelCnt)
                {
                    _loadingLevel = 1001;
                }

                // With optimizeLevel 1, levels 1001 to 1010 take config from Conf/ABTest/levels.
                // The same test at the prefab step sends them to RoomABTest, so the two conditions
                // must stay identical.
                if (Define.optimizeLevel == 1 && _loadingLevel <= 1010)
                {
                    tempJd = Conf.Load<JsonData>("Conf/ABTest/levels")["levels"][_loadingLevel - 1001];
                }
                else
                {
                    tempJd = Conf.mapJD["levels"][_loadingLevel - 1001];
                }
            }
            else
            {
                _loadingLevel = roomId;
                // Branch ids skip the wrap check and index branchMapJD from 2001, e.g. 2003 reads
                // levels[2].
                tempJd = Conf.branchMapJD["levels"][_loadingLevel - 2001];
            }

            if (Define.optimizeLevel == 1 && _loadingLevel <= 1010)
            {
                string sce = string.Format("RoomABTest/Stage{0}", _loadingLevel);
                Transform t = Instanse(Resources.Load<Transform>(sce).gameObject, tempJd, _loadingLevel, isPlayLogic);
                // Unloads assets the previous level left unreferenced once Instanse has removed
                // its objects.
                Resources.UnloadUnusedAssets();
                if (callback != null)
                {
                    callback(t);
                }
            }
            else
            {
                // CheckAndLoadRes makes sure the level's bundle is present, downloading it with
                // progress if needed, and LoadLevelRes then pulls the Stage prefab from it. If the
                // check fails the caller gets null; if the later load fails, the caller's callback
                // is not invoked.
                CheckAndLoadRes(_loadingLevel, (succ) =>
                {
                    if (succ)
                    {
                        LoadLevelRes(_loadingLevel, isPlayLogic, (t) =>
                        {
                            Transform tra = Instanse(t.gameObject, tempJd, _loadingLevel, isPlayLogic);
                            if (callback != null)
                            {
                                callback(tra);
                            }
                        });
                        // This runs right after LoadLevelRes is requested, so it can run before an
                        // asynchronous load has finished.
                        FreeAssetBundles(_loadingLevel);
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback(null);
                        }
                    }
                });
            }
        }
        else
        {
            // Edit-mode path: clears the role registry and the old level, then instantiates from
            // Def.LevelResPath. It reads no config, does not call ActionMap.Load and does not open
            // MainView.
            Role.ClearAll();
            Utils.RemoveAllChildren(sceneRoot);
            Transform go = Instantiate(Resources.Load<Transform>(string.Format(Def.LevelResPath, roomId)));
            selectIcons = go.GetComponent<RelationRes>().selectIcons;
            go.parent = sceneRoot;
            currRoomId = roomId;
            if (isPlayLogic)
            {
                StaticUtils.DelayToDo(this, 0, () => {
                    ActionMap.Ins.RunAction();
                });
            }

            Resources.UnloadUnusedAssets();

            if (callback != null)
            {
                callback(go);
            }
        }
    }
    #endregion
    #region 重置关卡
    /// <summary>
    /// Restores every registered role and the camera to their initial state without reloading the
    /// level.
    /// </summary>
    public void Reset()
    {
        Role.ResetAll();
        MapCamera.Ins.Reset();
    }
    #endregion

    /// <summary>
    /// Reports through success whether the level's bundle is usable: true at once for a built-in
    /// level, otherwise through the ResManager callbacks. success is invoked without a null check,
    /// so a callback must be supplied despite its default.
    /// </summary>
    public static void CheckAndLoadRes(int level, UnityAction<bool> success = null)
    {
        
        //判断这个assetbundle是否在服务器上存在，如果存在就更新
        GameObject go = ResManager.LoadBuiltInLevel(level);
        if (go != null)
        {
            success(true);
            return;
        }

        // success(true) can come from the completion callback or from a true return value below.
        bool isLoaded = ResManager.CheakAndLoad(level, true, ResManager.LoadResType.Main, ResManager.BranchCode.None,
            (id, ab) =>
            {
                success(true);
            },
            (p) =>
            {
                // The window is opened only while no view is held and progress is below 1.
                // OpenWindow hands the view back through a callback, so SetVaule is skipped until
                // loadView is assigned.
                if (loadView == null && p < 1f)
                {
                    UIManager.OpenWindow<ResLoadView>(-1, (t) =>
                    {
                        loadView = t;
                    });
                }
                if (loadView)
                {
                    loadView.SetVaule(p);
                }
            }, (ResManager.FailedType t) =>
            {
                // The message depends on FailedType: no network, an app too old (offers the
                // download link, then goes home either way) or any other error. All three cases
                // report success(false).
                UIManager.CloseWindow<ResLoadView>();
                loadView = null;
                if (t == ResManager.FailedType.NetNotReachable)
                {
                    UserData.Single.SendNetConnectMt(UserData.NetConnect.not_connect);
                    MessageBox.Create(Common.GetString("10013"));
                }
                else if (t == ResManager.FailedType.LowVersion)
                {
                    DialogBox.Create(Common.GetString("10039"), ()=>{
                        Application.OpenURL(WebApi.GetDownAppURL());
                        API.VersionUpdateToHome();
                    }, ()=>{
                        API.VersionUpdateToHome();
                    });
                }
                else
                {
                    MessageBox.Create(Common.GetString("10040"));
                    UserData.Single.SendNetConnectMt(UserData.NetConnect.load_failed);
                }
                success(false);
            }, true);

        if(isLoaded)
        {
            success(true);
        }

    }

    /// <summary>
    /// Gets the Stage prefab for a level, from built-in data first, otherwise from the bundle asset
    /// named "Stage{level}", e.g. Stage1020. The callback is skipped if that asset is missing or
    /// loading fails.
    /// </summary>
    private void LoadLevelRes(int level,bool isPlayLogic, UnityAction<Transform> callback)
    {
        GameObject go = ResManager.LoadBuiltInLevel(level);
        if (go != null)
        {
            callback(go.transform);
            Resources.UnloadUnusedAssets();
        }
        else
        {
            ResManager.LoadRes(level, true, ResManager.LoadResType.Main, ResManager.BranchCode.None,
            (id, ab) =>
            {
                // The progress view reference is dropped on success too, so the next load opens a
                // new window.
                loadView = null;
                go = ab.LoadAsset(string.Format("Stage{0}", level)) as GameObject;

                if (null != go)
                {
                    callback(go.transform);
                }
                UIManager.CloseWindow<ResLoadView>();
            },
            (p) =>
            {
                if (loadView == null && p < 1f)
                {
                    UIManager.OpenWindow<ResLoadView>(-1, (t) =>
                    {
                        loadView = t;
                    });
                }
                if (loadView)
                {
                    loadView.SetVaule(p);
                }
            }, (ResManager.FailedType t) =>
            {
                loadView = null;
                UIManager.CloseWindow<ResLoadView>();
                if (t == ResManager.FailedType.NetNotReachable)
                {
                    MessageBox.Create(Common.GetString("10013"));
                    UserData.Single.SendNetConnectMt(UserData.NetConnect.not_connect);
                }
                else if (t == ResManager.FailedType.LowVersion)
                {
                    DialogBox.Create(Common.GetString("10039"), ()=>{
                        Application.OpenURL(WebApi.GetDownAppURL());
                        API.VersionUpdateToHome();
                    }, ()=>{
                        API.VersionUpdateToHome();
                    });
                }
                else
                {
                    MessageBox.Create(Common.GetString("10040"));
                    UserData.Single.SendNetConnectMt(UserData.NetConnect.load_failed);
                }
            }, true);
        }

    }

    /// <summary>
    /// 加载角色
    /// </summary>
    private Transform Instanse(GameObject prefab, JsonData jd, int level, bool isPlayLogic)
    {
        // The registry is cleared before Instantiate, so the new level's roles register in Awake
        // under their names. Role only adds a name not already present, so stale entries would
        // otherwise block them.
        Role.ClearAll();
        Utils.RemoveAllChildren(sceneRoot);
        GameObject go = GameObject.Instantiate(prefab, sceneRoot);
        selectIcons = go.GetComponent<RelationRes>().selectIcons;
        // currLevel is saved only outside branch maps, so playing a branch level leaves main
        // progress unchanged.
        if (!UserData.isBranchMap)
        {
            UserData.Single.currLevel = level;
        }
        currRoomId = level;
        // ActionMap takes the level config as a JSON string.
        ActionMap.Load(jd.ToJson());
        if (isPlayLogic)
        {
            StaticUtils.DelayToDo(this, 0f, () =>
            {
                ActionMap.Ins.RunAction();
            });
        }

        UIManager.OpenWindow<MainView>();
        // Runs only when entering 1001 with nothing past 1001 unlocked.
        if (level == 1001 && UserData.Single.maxUnlockLevel <= 1001)
        {
            VivoPrivilegeManager.IsFirstInShowPrivilege();
        }

        return go.transform;
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    /// <param name="currLevel"></param>
    private void FreeAssetBundles(int currLevel)
    {
        // Bundles outside the window currLevel ± reserve are freed, e.g. with currLevel 1020 and
        // reserve 3, only 1017 to 1023 stay loaded. Main levels below 1006 are never freed here.
        int reserve = WebApi.GetMinStageReserver();
        for (int i = 1006; i <= UserData.Single.maxLevelCnt + 1000; i++)
        {
            if (i < currLevel - reserve || i > currLevel + reserve)
            {
                ResManager.FreeLoadRes(i);
            }
        }

        // Branch bundles 2001 to 2012 use the same window, so with a main currLevel such as 1020
        // all of them are freed.
        for (int i = 2001; i <= 2012; i++)
        {
            if (i < currLevel - reserve || i > currLevel + reserve)
            {
                ResManager.FreeLoadRes(i);
            }
        }
        Resources.UnloadUnusedAssets();
    }

    public int GetRandomLevel(int currLevelId)
    {
        LevelItems.LevelItem level = null;
        List<LevelItems.LevelItem> levels = Conf.levelItems.list;

        //移除普通关卡的可能性
        List<LevelItems.LevelItem> loseLevels = new List<LevelItems.LevelItem>();
        bool hasLosePass = false;
        // Only the first storyType-2 level in list order with key at or below currLevelId is
        // excluded; every other storyType-2 level is a candidate. E.g. keys 1003, 1008, 1015 in
        // that order with currLevelId 1010 leave 1008 and 1015.
        for (int i = 0; i < levels.Count; i++)
        {
            level = levels[i];
            if (level.storyType == 2)
            {
                if (currLevelId < level.key || hasLosePass)
                {
                    loseLevels.Add(level);
                    continue;
                }
            }
            if (level.storyType == 2 && currLevelId >= level.key)
            {
                hasLosePass = true;
            }
        }

        // The int upper bound is exclusive, so every candidate can be picked; with two or more
        // lose-story levels in the table the list is never empty.
        return loseLevels[UnityEngine.Random.Range(0, loseLevels.Count)].key;
    }

    /// <summary>
    /// Picks among the ten ids 11 to 20 past currLevel, wrapping past the last main level. E.g.
    /// maxLevelCnt 50 and currLevel 1040 give 1051 to 1060, which wrap to 1001 to 1010; values up
    /// to 1005 then get +5, so 1006 to 1010 each appear twice.
    /// </summary>
    private int GetRandomLevel()
    {
        UserData ud = UserData.Single;
        List<int> rands = new List<int>();
        int maxNomLevel = ud.maxLevelCnt;//最大普通关
        int currLevel = ud.currLevel;//当前关
        int tomorrowLevel = 1000 + maxNomLevel;//第二天关卡
        int intervalLevelCnt = 10;//当前关卡与开始随机的关
        int tempLevel = 0;
        for (int i = 1; i <= intervalLevelCnt; i++)
        {
            tempLevel = currLevel + i + intervalLevelCnt;

            // Subtracts maxLevelCnt once and skips 1001 to 1005 when wrapping.
            if (tempLevel > tomorrowLevel)
            {
                tempLevel -= maxNomLevel;
                if (tempLevel <= 1005)
                {
                    tempLevel += 5;
                }
            }

            rands.Add(tempLevel);
        }
        // The int upper bound is exclusive, so each of the ten candidates can be chosen.
        return rands[UnityEngine.Random.Range(0, rands.Count)];
    }
    
    
}
