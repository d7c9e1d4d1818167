/*
 * Downloads, caches and hands out level asset bundles, one download at a time. Init creates the
 * persistent ResManager and WebApi objects, and WebApi fetches the server config and then calls
 * ConfigIsReady or InitFaild. LoadRes gets a level's config through WebApi.GetLevelConfig, checks
 * the app version, and compares the config's md5 with the one saved for that level. A matching
 * file on disk is opened locally; otherwise the request joins ServerloadList, whose head is the
 * item LoadWebRes is downloading. LoadNextRes advances that queue after each download succeeds or
 * finally fails, and requests made before the config is ready wait in WaitLoadList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using System;

/// <summary>
/// 资源管理器
/// </summary>
public class ResManager : MonoBehaviour
{
    /// <summary>
    /// Set once by Init. The success callback runs on every ConfigIsReady call, while the failure
    /// callback is cleared after its first call.
    /// </summary>
    private static System.Action InitSuccessCall;//初始化成功回调
    private static System.Action InitFaildCall;//初始化失败回调
    /// <summary>
    /// Called with the level id string when a download starts, finally fails or succeeds; any of
    /// them may be null.
    /// </summary>
    private static System.Action<string> MT_LoadStart;//开始下载回调
    private static System.Action<string> MT_LoadFaild;//下载失败回调
    private static System.Action<string> MT_LoadSuccess;//下载成功回调


    /// <summary>
    /// Guards Init so the two manager objects are created only once.
    /// </summary>
    private static bool IsInit = false;//是否初始化过
    /// <summary>
    /// True while a LoadWebRes coroutine is running; new items then wait in ServerloadList instead
    /// of starting another download.
    /// </summary>
    private bool IsLoading = false;//再加载中不再记载
    /// <summary>
    /// Set by ConfigIsReady; until then, requests that need a download are parked in WaitLoadList.
    /// </summary>
    private static bool IsReady = false;//服务器配置是否读取完毕
    public enum LoadResType
    {
        Main,
        Branch,
        Other,
    }

    /// <summary>
    /// The enum name, not its number, goes into the branch config key, so a server branch key is
    /// only found if it matches a member name such as None.
    /// </summary>
    public enum BranchCode
    {
        None = 0,
    }

    public enum FailedType
    {
        NetNotReachable,//没网络
        LoadFailed,//下载失败！
        LowVersion,//版本更低
    }

    /// <summary>
    /// Because loadNum starts at 0, a failing item is tried three times in all before its failure
    /// callbacks run.
    /// </summary>
    private const int ReloadNum = 2;//重试次数

    /// <summary>
    /// Set in Awake, which runs inside AddComponent during Init.
    /// </summary>
    private static ResManager Inst = null;
    //资源列表
    private Dictionary<string, AssetBundle> loadResList = new Dictionary<string, AssetBundle>();
    //加载列表
    private List<ResItem> ServerloadList = new List<ResItem>();
    //等待加载列表
    private List<ResItem> WaitLoadList = new List<ResItem>();

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init(System.Action _InitSuccessCall = null, System.Action _InitFaildCall = null,
        System.Action<string> _MT_LoadStart = null, System.Action<string> _MT_LoadFaild = null, System.Action<string> _MT_LoadSuccess = null)
    {
        // Repeated calls return here, so callbacks passed to later calls are ignored.
        if (IsInit)
        {
            return;
        }

        IsInit = true;
        // Built-in levels are the ids up to this value; the 1005 default on the field is replaced
        // from Constant here.
        MaxBuiltInLevelID = Constant.Get().BuildLevelID;
        // AddComponent runs Awake at once, so Inst is set here; WebApi's Awake then starts the
        // config request.
        new GameObject("ResManager").AddComponent<ResManager>();
        new GameObject("WebApi").AddComponent<WebApi>();

        InitSuccessCall = _InitSuccessCall;
        InitFaildCall = _InitFaildCall;
        MT_LoadStart = _MT_LoadStart;
        MT_LoadFaild = _MT_LoadFaild;
        MT_LoadSuccess = _MT_LoadSuccess;
    }

    private void Awake()
    {
        Inst = this; 
        // Keeps the manager, its cached bundles and its running coroutines alive across scene
        // loads.
        DontDestroyOnLoad(this.gameObject);
    }

    #region 服务器获取

    /// <summary>
    /// Called by WebApi when usable config exists, either freshly received or cached from an
    /// earlier run.
    /// </summary>
    public static void ConfigIsReady()
    {
        Debug.Log("---------------读取服务器配置完毕!!");
        NetWorkListen.Close();
        // Set before the parked requests are replayed, so LoadRes no longer parks them and
        // WaitLoadList stays unchanged while it is enumerated.
        IsReady = true;
        if (Inst==null)
        {
            return;
        }

        // Only the first callback of each list is carried over when a parked item is replayed, and
        // its name is parsed back into the level id.
        foreach (var one in Inst.WaitLoadList)
        {
            LoadRes(int.Parse(one.name), one.CheakLoadNext, one.loadType, one.BranchCode
                , one.SuccessCall.Count>0?one.SuccessCall[0]:null
                , one.LoadingCall.Count > 0 ? one.LoadingCall[0] : null
                , one.FailedCall.Count > 0 ? one.FailedCall[0] : null);
        }
        Inst.WaitLoadList.Clear();

        if (InitSuccessCall != null)
        {
            // Runs on every call, including the fallback calls made with cached config.
            InitSuccessCall();            
        }
    }

    public static void InitFaild()
    {
        if (InitFaildCall != null)
        {
            InitFaildCall();
            // Cleared so that a failed init is reported at most once.
            InitFaildCall = null;
        }
    }
    #endregion

    #region 加载资源 加载本地资源，加载完成之后下载
    /// <summary>
    /// 关卡下载
    /// </summary>
    /// <param name="id">关卡id</param>
    public static void LoadRes(int id, bool CheakLoadNext, LoadResType loadType, BranchCode BranchCode = BranchCode.None
        , System.Action<int, AssetBundle> SuccessCall = null, System.Action<float> LoadingCall = null, System.Action<FailedType> FailedCall = null, bool IsDestroy = true)
    {
        // A level already queued for download is not queued twice: the new callbacks join the
        // existing item, so every requester is answered when that one download ends.
        string name = id.ToString();
        foreach (ResItem one in Inst.ServerloadList)
        {
            if (one.name == name)
            {
                if (SuccessCall != null)
                {
                    one.SuccessCall.Add(SuccessCall);
                }
                if (FailedCall != null)
                {
                    one.FailedCall.Add(FailedCall);
                }
                if (LoadingCall != null)
                {
                    one.LoadingCall.Add(LoadingCall);
                    // Reports a small nonzero progress at once, so the caller can show that a
                    // download is underway.
                    LoadingCall(0.01f);
                }

                // Keeping wins: once any requester passes IsDestroy false, the bundle is cached in
                // loadResList rather than unloaded. For example, true then false gives false, and
                // a later true keeps it false.
                one.IsDestroy = one.IsDestroy ? IsDestroy : false;
                return;
            }
        }

        ResItem item = new ResItem();
        item.name = id.ToString();

        if (SuccessCall != null)
        {
            item.SuccessCall.Add(SuccessCall);
        }
        if (FailedCall != null)
        {
            item.FailedCall.Add(FailedCall);
        }
        if (LoadingCall != null)
        {
            item.LoadingCall.Add(LoadingCall);
        }

        item.CheakLoadNext = CheakLoadNext;
        item.IsDestroy = IsDestroy;
        item.loadType = loadType;
        item.BranchCode = BranchCode;

        bool NeedLoad = true;//判断下载
        item.config = WebApi.GetLevelConfig(id, loadType, BranchCode);
        // A missing config, an empty resource list, or an md5 that is not a plain file name ends
        // the request with LoadFailed; only resources[0] is ever used.
        if (item.config == null|| item.config.resources.Count==0 || !IsValidResName(item.config.resources[0].md5))
        {
            foreach (var m in item.FailedCall)
            {
                m(FailedType.LoadFailed);
            }
            Debug.Log("<color=red>获取不到下载配置:" + item.name + "</color>");
            return;
        }

        #region 版本过低判断
        Version version;
        Version min_version;
        Version.TryParse(Application.version, out version);
        Version.TryParse(item.config.min_app_version, out min_version);
        // If min_app_version does not parse, min_version stays null and the comparison is false,
        // so the level is allowed. Example: app 1.2.0 against min 1.3 compares minor 2 < 3 and
        // reports LowVersion.
        if (version < min_version)
        {
            foreach (var m in item.FailedCall)
            {
                m(FailedType.LowVersion);
            }
            Debug.Log("<color=red>" + item.name + "当前版本低于:" + item.config.min_app_version + "</color>");
            return;
        }
        #endregion
        string md5 = item.config.resources[0].md5;

        #region 检测是否下载
        // The md5 saved after the last successful download is compared with the server's current
        // md5, and a stale file is deleted so the old version does not stay in Res.
        string savedMd5 = ResItem.GetMD5(item.config.id);
        if (IsLoaded(savedMd5))
        {
            if (savedMd5 == md5)
            {
                NeedLoad = false;
            }
            else
            {
                NeedLoad = true;
                File.Delete(GetResPath(savedMd5));
            }
        }
        else
        {
            NeedLoad = true;
        }
        #endregion

        // A current file on disk is opened without any network or config-readiness checks.
        if (!NeedLoad)
        {
            LoadLocalRes(item);
            if (CheakLoadNext)
            {
                LoadNextIDRes(id, loadType, BranchCode);
            }
            return;
        }

        // Parked requests are told NetNotReachable now and are replayed by ConfigIsReady later, so
        // the same failure callback may be answered again then.
        if (!IsReady)
        {
            Debug.Log("------配置还未读取成功!放入等待队列");
            if (FailedCall != null)
            {
                FailedCall(FailedType.NetNotReachable);
            }
            Inst.WaitLoadList.Add(item);
            return;
        }

        // MT_LoadStart fires before the reachability check, so a start may be followed directly by
        // MT_LoadFaild.
        if (MT_LoadStart != null)
        {
            MT_LoadStart(item.name);
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("<color=red>未连接网络</color>");
            if (FailedCall != null)
            {
                FailedCall(FailedType.NetNotReachable);
            }
            if (MT_LoadFaild != null)
            {
                MT_LoadFaild(item.name);
            }
            return;
        }

        if (Inst == null)
        {
            Debug.Log("<color=red>资源下载器未初始化</color>");
            if (FailedCall != null)
            {
                FailedCall(FailedType.LoadFailed);
            }

            if (MT_LoadFaild != null)
            {
                MT_LoadFaild(item.name);
            }
            return;
        }

        // The item goes to the end of the queue. If a download is already running, it waits for
        // LoadNextRes; otherwise its download starts now.
        Inst.ServerloadList.Add(item);
        if (Inst.IsLoading)
        {
            if (LoadingCall != null)
            {
                LoadingCall(0);
            }
        }
        else
        {
            Inst.StartCoroutine(Inst.LoadWebRes(item));
        }
        // The following levels are prefetched whether or not this one needed a download.
        if (CheakLoadNext)
        {
            LoadNextIDRes(id, loadType, BranchCode);
        }
    }

    /// <summary>
    /// Ids at or below this value ship inside the build and are loaded from Resources rather than
    /// downloaded.
    /// </summary>
    private static int MaxBuiltInLevelID = 1005;
    private const string BuiltInLevelName = "Room/stage";
    /// <summary>
    /// 加载内置场景
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static GameObject LoadBuiltInLevel(int id)
    {
        // Ids beyond the built-in range return null.
        if (id > MaxBuiltInLevelID)
        {
            return null;
        }
        int reserve = WebApi.GetMinStageReserver();
        // When the player is within reserve levels of the last built-in one, the first
        // downloadable levels are prefetched. Example: with max 1005 and reserve 3, id 1002 gives
        // 3 <= 3 and requests 1006 onward, while id 1001 gives 4 and does not.
        if (MaxBuiltInLevelID - id <= reserve)
        {
            LoadNextIDRes(MaxBuiltInLevelID, LoadResType.Main, BranchCode.None);
        }

        // The prefab path is the prefix plus the id, for example Room/stage12 for id 12.
        return Resources.Load<GameObject>(BuiltInLevelName + id);
    }

    public static bool IsBuiltInLevel(int id)
    {
        return id <= MaxBuiltInLevelID;
    }

    /// <summary>
    /// Requests the count levels after id with no callbacks and CheakLoadNext false, so prefetching
    /// does not chain further. Example: id 1005 with count 3 requests 1006, 1007 and 1008.
    /// </summary>
    static void LoadNextIDRes(int id, LoadResType loadType, BranchCode BranchCode = BranchCode.None)
    {
        int count = WebApi.GetDownloadStageCount();
        for (int i = 0; i < count; i++)
        {
            id++;
            LoadRes(id, false, loadType, BranchCode, null, null, null);
        }
    }

    /// <summary>
    /// 读取本地资源
    /// </summary>
    /// <param name="item"></param>
    private static void LoadLocalRes(ResItem item)
    {
        // A bundle kept in memory by an earlier IsDestroy false request is handed out and then
        // unloaded through FreeLoadRes, but only if a callback was waiting for it.
        if (Inst.loadResList.ContainsKey(item.name))
        {
            if (item.SuccessCall.Count > 0)
            {
                // Each callback is removed after it runs, so the list ends empty and no callback
                // is answered twice.
                while (item.SuccessCall.Count > 0)
                {
                    System.Action<int, AssetBundle> successCall = item.SuccessCall[0];
                    successCall(int.Parse(item.name), Inst.loadResList[item.name]);
                    item.SuccessCall.RemoveAt(0);
                }
                FreeLoadRes(int.Parse(item.name));
            }
            Debug.Log("LoadRes...........................读取内存中资源成功:" + item.name);
        }
        else
        {
            if (item.SuccessCall.Count > 0)
            {
                // The file is opened only when a callback needs the bundle; a prefetch with no
                // callbacks only reports completion.
                AssetBundle one = AssetBundle.LoadFromFile(GetResPath(item.config.resources[0].md5));
                while (item.SuccessCall.Count > 0)
                {
                    System.Action<int, AssetBundle> successCall = item.SuccessCall[0];
                    successCall(int.Parse(item.name), one);
                    item.SuccessCall.RemoveAt(0);
                }

                if (item.IsDestroy)
                {
                    // Unload(false) releases the bundle but leaves assets already loaded from it
                    // in use.
                    one.Unload(false);
                }
                else
                {
                    Inst.loadResList[item.name] = one;
                }
            }
            Debug.Log("LoadRes...........................读取本地资源成功:" + item.name);
        }

        // Progress 1 is reported even when no bundle was opened.
        foreach (var m in item.LoadingCall)
        {
            m(1);
        }

    }

    /// <summary>
    /// 从服务器去读
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    IEnumerator LoadWebRes(ResItem item)
    {
        // Runs one download for the item; progress callbacks receive downloadProgress every frame
        // until the request completes.
        IsLoading = true;

        string path = item.config.resources[0].url;
        Debug.Log("LoadRes...........................下载！！:" + path);
        using (UnityWebRequest request = UnityWebRequest.Get(path))
        {
            var operation = request.SendWebRequest();

            while (operation.isDone == false)
            {
                if (item.LoadingCall.Count > 0)
                {
                    foreach (var m in item.LoadingCall)
                    {
                        m(request.downloadProgress);
                    }
                }
                yield return null;
            }

            // Cleared before the outcome is handled; a retry coroutine sets it again when it
            // starts.
            IsLoading = false;
            if (!string.IsNullOrEmpty(request.error) || !request.isDone)
            {
                Debug.Log("<color='red'>" + path + "LoadRes...........................下载错误" + request.error+"</color>");
                // The item stays at the head of ServerloadList during retries, so the queue moves
                // on only after it finally succeeds or fails.
                if (item.loadNum < ReloadNum)
                {
                    StartCoroutine(LoadWebRes(item));
                    item.loadNum++;
                }
                else
                {
                    if (MT_LoadFaild != null)
                    {
                        MT_LoadFaild(item.name);
                    }
                    foreach (var m in item.FailedCall)
                    {
                        m(FailedType.LoadFailed);
                    }
                    // A final failure still advances the queue, so later items get their turn.
                    LoadNextRes();
                }
            }
            else
            {
                if (MT_LoadSuccess != null)
                {
                    MT_LoadSuccess(item.name);
                }
                string dirPath = GetResPath();            
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                // Saved under Res with the md5 as the file name. SetMD5 runs only after the write,
                // so a later LoadRes treats this file as current.
                FileStream fs = new FileStream(GetResPath(item.config.resources[0].md5), FileMode.Create);
                BinaryWriter w = new BinaryWriter(fs);
                w.Write(request.downloadHandler.data);
                w.Close();
                fs.Close();
                fs.Dispose();
                Debug.Log("LoadRes..........................写入成功:"+item.name);
                ResItem.SetMD5(item.config);
                Debug.Log("LoadRes...........................设置版本成功！！");

                if (item.SuccessCall.Count > 0)
                {
                    // The bundle is built from the same bytes just written, avoiding a second read
                    // from disk.
                    AssetBundle one = AssetBundle.LoadFromMemory(request.downloadHandler.data);             
                    while (item.SuccessCall.Count > 0)
                    {
                        System.Action<int, AssetBundle> successCall = item.SuccessCall[0];
                        successCall(int.Parse(item.name), one);
                        item.SuccessCall.RemoveAt(0);
                    }

                    if (item.IsDestroy)
                    {
                        one.Unload(false);
                    }
                    else
                    {
                        loadResList[item.name] = one;
                    }
                }
                Debug.Log("LoadRes...........................返回数据成功！！");
                LoadNextRes();
            }

            request.downloadHandler.Dispose();
        }
    }

    /// <summary>
    /// Unloads and forgets a bundle kept by an IsDestroy false request; ids with nothing cached are
    /// ignored.
    /// </summary>
    public static void  FreeLoadRes(int id)
    {
        if (Inst == null)
        {
            return;
        }
        
        string idstr = id.ToString();
        if (Inst.loadResList.ContainsKey(idstr))
        {
            Inst.loadResList[idstr].Unload(false);
            Inst.loadResList.Remove(idstr);
        }
    }

    void LoadNextRes()
    {
        // Drops the finished head item and moves to the next; with one item or none left, the
        // queue is emptied and loading stops.
        if (ServerloadList.Count<=1)
        {
            IsLoading = false;
            ServerloadList.Clear();
            return;
        }

        ServerloadList.RemoveAt(0);
        ResItem item = ServerloadList[0];
        string md5 = item.config.resources[0].md5;
        // Items whose file already exists, such as a repeat of a level just downloaded, are opened
        // locally and the loop moves straight on.
        if (IsLoaded(md5))
        {
            LoadLocalRes(item);
            LoadNextRes();
        }
        else
        {
            if (IsLoading)
            {
                return;
            }
            StartCoroutine(LoadWebRes(item));
        }
    }


    /// <summary>
    /// True only for a valid file name whose file exists under Res; it does not compare the md5
    /// with the saved one.
    /// </summary>
    public static  bool IsLoaded(string md5)
    {
        Debug.Log("检测资源是否下载:" + GetResPath(md5));
        return md5 != string.Empty && IsValidResName(md5) ?  File.Exists(GetResPath(md5)) : false;
    }

    /// <summary>
    /// 资源文件名只能是Res目录下的单个文件名
    /// </summary>
    private static bool IsValidResName(string md5)
    {
        // Keeps the md5 from pointing outside the Res folder: for example, ../x fails because
        // Path.GetFileName returns x, which differs from the input.
        return !string.IsNullOrEmpty(md5) && md5 != "." && md5 != ".."
            && md5.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
            && Path.GetFileName(md5) == md5;
    }
    #endregion

    /// <summary>
    /// 检测并加载
    /// </summary>
    /// <param name="id"></param>
    /// <param name="loadType"></param>
    /// <param name="BranchCode"></param>
    /// <returns>bool 是否存在资源</returns>
    public static bool CheakAndLoad(int id, bool CheakLoadNext, LoadResType loadType, BranchCode BranchCode = BranchCode.None
        , System.Action<int, AssetBundle> SuccessCall = null, System.Action<float> LoadingCall = null, System.Action<FailedType> FailedCall = null, bool IsDestroy = true)
    {
        // Reports whether the file for the current md5 already exists. If it does not, a LoadRes
        // download is started and false is returned; if it does, nothing is loaded and no callback
        // runs.
        bool isLoaded = false;//判断下载
        LevelConfig config = WebApi.GetLevelConfig(id, loadType, BranchCode);   
        // The same config and version checks as in LoadRes run first, so the failure type is
        // reported before any download.
        if (config == null || config.resources.Count == 0 || !IsValidResName(config.resources[0].md5))
        {
            if (FailedCall != null)
            {
                FailedCall(FailedType.LoadFailed);
            }
            Debug.Log("<color=red>CheakAndLoad--------------没有关卡配置!</color>");
            return false;
        }

        #region 版本过低判断
        Version version;
        Version min_version;
        Version.TryParse(Application.version, out version);
        Version.TryParse(config.min_app_version, out min_version);
        if (version < min_version)
        {
            if (FailedCall != null)
            {
                FailedCall(FailedType.LowVersion);
            }
            Debug.Log("<color=red>" +id+ "当前版本低于:" + config.min_app_version+ "</color>");
            return false;
        }
        #endregion

        //检测是否下载     
        isLoaded = File.Exists(GetResPath(config.resources[0].md5));
        if (!isLoaded)
        {
            LoadRes(id, CheakLoadNext, loadType, BranchCode
            , SuccessCall, LoadingCall, FailedCall, IsDestroy);
        }

        return isLoaded;
    }



    /// <summary>
    /// 获取资源路径
    /// </summary>
    /// <returns></returns>
    private static string GetResPath(string md5)
    {
        // Example: md5 abc gives persistentDataPath/Res/abc.
        return GetResPath() + "/" + md5;
    }

    /// <summary>
    /// 获取资源路径
    /// </summary>
    /// <returns></returns>
    private static string GetResPath()
    {
        // This folder is created on the first successful download if it is missing.
        return Application.persistentDataPath + "/Res";
    }
}

/// <summary>
/// One pending level request: its id string, merged callback lists, config and retry count.
/// </summary>
public class ResItem
{
    public string name = string.Empty;

    public List<System.Action<int, AssetBundle>> SuccessCall = new List<Action<int, AssetBundle>>();
    public List<System.Action<float>> LoadingCall = new List<Action<float>>();
    public List<System.Action<ResManager.FailedType>> FailedCall = new List<Action<ResManager.FailedType>>();

    public LevelConfig config = null;
    /// <summary>
    /// Retries already spent by LoadWebRes, compared against ReloadNum.
    /// </summary>
    public int loadNum = 0;

    public bool CheakLoadNext = false;
    /// <summary>
    /// False means the loaded bundle is kept in loadResList.
    /// </summary>
    public bool IsDestroy = false;

    public ResManager.LoadResType loadType;
    public ResManager.BranchCode BranchCode;

    /// <summary>
    /// Records the md5 of a finished download under LevelMD5_ plus the config id. GetMD5 returns an
    /// empty string when none was saved, which IsLoaded treats as not downloaded.
    /// </summary>
    public static void SetMD5(LevelConfig config)
    {
        GameSetting.SetConfig("LevelMD5_"+config.id, config.resources[0].md5);
    }

    public static string GetMD5(int id)
    {
        return GameSetting.GetConfig("LevelMD5_" + id, string.Empty);
    }
}
