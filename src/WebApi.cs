/*
 * Fetches the remote configuration at startup and stores it in GameSetting, where ResManager and
 * the getters below read it. Awake reads the server url and calls GetConfig, which posts a JSON
 * body with the package name, config group and cached config version. Post retries on a network
 * error or rt 9. On rt 0 it stores general limits, update info, and one JSON string per stage and
 * per UI resource. When it gives up, it calls ConfigIsReady if earlier config was cached and
 * InitFaild otherwise; a handled reply also ends in ConfigIsReady. GetLevelConfig later turns a
 * stored JSON string back into a LevelConfig.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

public class WebApi : MonoBehaviour
{


    /// <summary>
    /// Server base url, read from Constant in Awake; getconfig is appended to it for the request.
    /// </summary>
    static string url = string.Empty;
    private static WebApi Inst = null;
    private const string getconfig = "/getconf";

    /// <summary>
    /// Because LoadNum is counted after each retry, the request is sent at most three times before
    /// the cached fallback is used.
    /// </summary>
    private const int MaxLoadNum = 2;
    private int LoadNum = 0;

    /// <summary>
    /// Keys under which parsed values are stored in GameSetting; level_config_, level_branch_ and
    /// resource_config_ are prefixes completed with branch names and ids.
    /// </summary>
    private const string cversion = "cversion";
    private const string download_stage_count = "download_stage_count";
    private const string min_stage_reserve = "min_stage_reserve";
    private const string versionType = "versionType";
    private const string forced = "forced";
    private const string downUrl = "downUrl";
    private const string level_config = "level_config_";
    private const string level_branch = "level_branch_";
    private const string resource_config = "resource_config_";
    private const string max_level = "max_level";
    private const string NowVerson = "NowVerson";


    private void Awake()
    {
        Inst = this;
        url = Constant.Get().serverUrl;
        DontDestroyOnLoad(this.gameObject);
        // Config is requested as soon as the object exists, which ResManager.Init arranges.
        GetConfig();
    }

    /// <summary>
    /// 获取服务器配置
    /// </summary>
    public static void GetConfig()
    {
        // Offline, no request is attempted: NetWorkListen is opened and the failure is reported at
        // once.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("<color=red>未连接网络</color>");
            NetWorkListen.Open();
            ResManager.InitFaild();
            return;
        }
        if (Inst == null)
        {
            return;
        }

        string NowVersonStr = GameSetting.GetConfig(NowVerson, string.Empty);

        // After an app update, the cached config version is reset to -999, the value the failure
        // paths read as no usable cache, so a failed request after an update reports InitFaild
        // rather than falling back.
        if (NowVersonStr == string.Empty || NowVersonStr != Application.version)
        {
            GameSetting.SetConfig(NowVerson, Application.version);
            GameSetting.SetConfig(cversion, -999);
        }

        // ugroup and cversion are written unquoted, so the text from GetConfVersion has to be a
        // valid JSON value for the body to parse.
        string data = "{";
        data += "\"appid\":\"" + GetPackageName() + "\",";//包名        
        data += "\"channel\":\"XIAOMI_CPS\",";//渠道号id
        data += "\"vname\":\"1.2.2\",";
        data += "\"ugroup\":" + GetConfVersion()+ ",";
        data += "\"cversion\":" + GameSetting.GetConfig_Int(cversion, -999 );    
        data += "}";
        Debug.Log(data);
        Inst.StartCoroutine(Inst.Post(url + getconfig, System.Text.Encoding.UTF8.GetBytes(data)));
    }
    public static string GetConfVersion()
    {
        return RenveVanHelper.GetConversion();
    }

    /// <summary>
    /// 获取包名
    /// </summary>
    /// <returns></returns>
    public static string GetPackageName()
    {
        // Keeps at most the first three dot-separated parts: a.b.c.d gives a.b.c (i 0 adds a, i 1
        // and 2 add .b and .c, i 3 breaks); a name with fewer parts is returned whole.
        string[] parts = Constant.Get().PackageName.Split('.');
        string packageName = string.Empty;
        for (int i = 0; i < parts.Length;i++)
        {
            if (i==0)
            {
                packageName += parts[i];
            }
            else if (i >2)
            {
                break;
            }
            else
            {
                packageName += ("."+parts[i]);
            }
        }

        return packageName ;
    }

    IEnumerator Post(string url, byte[] data)
    {
        Debug.Log("访问服务器 " + url);
        using (UnityWebRequest request = new UnityWebRequest(url, "POST"))
        {
            request.SetRequestHeader("Content-Type", "application/json");
            request.uploadHandler = new UploadHandlerRaw(data);
            request.downloadHandler = new DownloadHandlerBuffer();
            yield return request.SendWebRequest();
            // On a network error, another request is made while retries remain. After that, cached
            // config (cversion not -999) lets startup continue through ConfigIsReady; otherwise
            // InitFaild is reported.
            if (!string.IsNullOrEmpty(request.error) || !request.isDone)
            {
                Debug.LogError("url : " + url + " ------------Post error is :" + request.error);
                if (LoadNum< MaxLoadNum)
                {
                    GetConfig();
                }
                else
                {
                    if (GameSetting.GetConfig_Int(cversion, -999) != -999)
                    {
                        ResManager.ConfigIsReady();
                    }
                    else
                    {
                        ResManager.InitFaild();
                    }
                }
                // Counted after GetConfig has started the next request. That coroutine reads
                // LoadNum only once its own reply arrives, so the count is current by then.
                LoadNum+=1;
            }
            else
            {
                try
                {
                    Debug.Log("---------Post request successed:" + request.downloadHandler.text);                
                    JsonData root = JsonMapper.ToObject(request.downloadHandler.text);
                    string rt = root["rt"].ToString();
                    int rtcode = int.Parse(rt);
                    #region 解析
                    // rt 9 is handled like a network error: retry, then fall back.
                    if (rtcode == 9)
                    {
                        if (LoadNum< MaxLoadNum)
                        {
                            GetConfig();
                        }
                        else
                        {
                            if (GameSetting.GetConfig_Int(cversion, -999) != -999)
                            {
                                ResManager.ConfigIsReady();
                            }
                            else
                            {
                                ResManager.InitFaild();
                            }
                        }
                        LoadNum += 1;
                    }
                    else
                    {
                        // Only rt 0 replaces the stored config. Any other code skips parsing but
                        // still goes on to the update check and to ConfigIsReady with what is
                        // already stored.
                        if (rtcode ==0)
                        {
                            GameSetting.SetConfig(WebApi.cversion, int.Parse(root[cversion].ToString()));

                            JsonData conf = root["conf"];
                            // The version inside conf overwrites the top-level one just stored, so
                            // it is the value sent with the next request.
                            GameSetting.SetConfig(WebApi.cversion, int.Parse(conf[cversion].ToString()));

                            JsonData general = conf["general"];
                            // These set ResManager's prefetch count and built-in reserve; both
                            // default to 3 when never stored.
                            GameSetting.SetConfig(WebApi.download_stage_count, int.Parse(general[download_stage_count].ToString()));
                            GameSetting.SetConfig(WebApi.min_stage_reserve, int.Parse(general[min_stage_reserve].ToString()));


                            JsonData version = conf["version"];
                            int versionType = int.Parse(version["type"].ToString());                        
                            GameSetting.SetConfig(WebApi.versionType, versionType);
                            // The download url is optional. forced is read only for versionType 1,
                            // and a missing key there throws into the catch below.
                            if (version.Keys.Contains("url"))
                            {
                                GameSetting.SetConfig(WebApi.downUrl, version["url"].ToString());
                            }
                            if (versionType == 1)
                            {
                                int forceds = int.Parse(version["forced"].ToString());
                                GameSetting.SetConfig(WebApi.forced, forceds);
                            }
         


                            JsonData stages = conf["stages"];
                            JsonData mains = stages["main"];
                            int id = 0;
                            int MaxMainLevel = 0;//读取服务器，最大关卡
                            foreach (JsonData one in mains)
                            {
                                // The explicit cast needs id to be a JSON integer; otherwise it
                                // throws, and the catch decides by the cversion already stored
                                // from this reply.
                                id = (int)one["id"];
                                // max_level counts the main entries with ids below 2000; it is a
                                // count, not the largest id.
                                if (id < 2000)
                                {
                                    MaxMainLevel++;//读取服务器，最大关卡
                                }
                                GameSetting.SetConfig(WebApi.level_config+id, one.ToJson());
                            }
                            GameSetting.SetConfig(WebApi.max_level, MaxMainLevel);//读取服务器，最大关卡
                            // Every stage group, main included, is also stored under its branch
                            // key, so main entries are written under both prefixes.
                            foreach (string branchKey in stages.Keys)
                            {                            
                                mains = stages[branchKey];
                                foreach (JsonData one in mains)
                                {
                                    id = (int)one["id"];
                                    GameSetting.SetConfig(WebApi.level_branch+ branchKey + "_" + id, one.ToJson());
                                }
                            }

                            // UI resources go under resource_config_, which GetLevelConfig reads
                            // for LoadResType.Other.
                            JsonData uis = conf["ui"];
                            mains = uis["main"];
                            foreach (JsonData one in mains)
                            {
                                id = (int)one["id"];
                                GameSetting.SetConfig(WebApi.resource_config+ id, one.ToJson());
                            }
                        }

                        // For versionType 1, an update dialog opens on every handled reply. forced
                        // 0 supplies a cancel action that does nothing, while forced 1 passes
                        // none.
                        if (GetVersionType() == 1)
                        {
                            switch (GetVersionUpType())
                            {
                                case 0:
                                    DialogBox.Create(Common.GetString("10039"), () => {
                                        Application.OpenURL(GetDownAppURL());
                                    }, () => {//取消按钮
                                        return;
                                    });
                                    break;
                                case 1:
                                    DialogBox.Create(Common.GetString("10039"), () => {
                                        Application.OpenURL(GetDownAppURL());
                                    }, null);
                                    break;
                            }
                        }
                        ResManager.ConfigIsReady();
                    }
                    #endregion
                }
                catch
                {
                    // Any exception while reading the reply, such as a missing key or a bad
                    // number, ends here without a retry.
                    if (GameSetting.GetConfig_Int(cversion, -999) != -999)
                    {
                        ResManager.ConfigIsReady();
                    }
                    else
                    {
                        ResManager.InitFaild();
                    }
                }
            }
            request.downloadHandler.Dispose();
        }
    }

    /// <summary>
    /// Number of levels LoadNextIDRes requests after a given id.
    /// </summary>
    public static int GetDownloadStageCount()
    {
        return GameSetting.GetConfig_Int(WebApi.download_stage_count, 3);
    }

    /// <summary>
    /// How close to the last built-in level LoadBuiltInLevel starts prefetching.
    /// </summary>
    public static int GetMinStageReserver()
    {
        return GameSetting.GetConfig_Int(WebApi.min_stage_reserve, 3);
    }

    public static int GetVersionType()
    {
        return GameSetting.GetConfig_Int(WebApi.versionType, 0);
    }

    public static int GetVersionUpType()
    {
        return GameSetting.GetConfig_Int(WebApi.forced, 0);
    }

    /// <summary>
    /// Falls back to the text 0 when no url was stored.
    /// </summary>
    public static string GetDownAppURL()
    {
        return GameSetting.GetConfig(WebApi.downUrl, "0");
    }
    /// <summary>
    /// /获取关卡配置
    /// </summary>
    /// <param name="id"></param>
    /// <param name="loadType"></param>
    /// <param name="BranchCode"></param>
    /// <returns></returns>
    public static LevelConfig GetLevelConfig(int id, ResManager.LoadResType loadType, ResManager.BranchCode BranchCode = ResManager.BranchCode.None)
    {
        // Picks the stored JSON by load type: Main reads level_config_ plus the id, Branch reads
        // level_branch_ plus the enum name, an underscore and the id, and Other reads
        // resource_config_ plus the id. Example: Branch with None and id 12 reads
        // level_branch_None_12.
        string config = string.Empty;

        switch (loadType)
        {
            case ResManager.LoadResType.Main:
                config = GameSetting.GetConfig(WebApi.level_config + id, string.Empty);
                break;
            case ResManager.LoadResType.Branch:
                config = GameSetting.GetConfig(WebApi.level_branch + BranchCode.ToString() + "_" + id, string.Empty);
                break;
            case ResManager.LoadResType.Other:
                config = GameSetting.GetConfig(WebApi.resource_config + id, string.Empty);

                break;
        }
        // Returns null when nothing was stored, which LoadRes and CheakAndLoad report as
        // LoadFailed.
        if (config == string.Empty)
        {
            return null;
        }
        LevelConfig levelConfig = new LevelConfig();

        #region 解析
        JsonData levelConfigJson = JsonMapper.ToObject(config);        
        levelConfig.id = int.Parse(levelConfigJson["id"].ToString());
        levelConfig.min_app_version = levelConfigJson["min_app_version"].ToString();
        foreach (JsonData one in levelConfigJson["resources"])
        {
            // JsonUtility fills LevelResources by field name, so only server keys named url,
            // compressed and md5 are read.
            LevelResources item = JsonUtility.FromJson<LevelResources>(one.ToJson());
            levelConfig.resources.Add(item);
        }
        #endregion

        return levelConfig;
    }

    public static int GetMaxLevel()
    {
        // Count of main stages with ids below 2000 from the last rt 0 reply, or 0 before any such
        // reply.
        return GameSetting.GetConfig_Int(WebApi.max_level, 0);
    }
}
