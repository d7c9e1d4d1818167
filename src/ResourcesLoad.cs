using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;
using UnityEngine.Networking;

/// <summary>
/// Resoures load
/// </summary>
public class ResourcesLoad : MonoBehaviour
{
    class ResLoad
    {
        public string path = string.Empty;
        public UnityAction<Object> call;
        public UnityAction<float> proCall;
        public UnityAction<string> failCall;

        public ResLoad(string path, UnityAction<Object> call, UnityAction<float> proCall, UnityAction<string> failCall)
        {
            this.path = path;
            this.call = call;
            this.proCall = proCall;
            this.failCall = failCall;
        }
    }
    private static ResourcesLoad Ins;

    private static string url = string.Empty;

    private static string platform = string.Empty;
    public static void Init(string serverUrl)
    {
        url = serverUrl;
        new GameObject("-ResManager-").AddComponent<ResourcesLoad>();
    }

    bool isVersionCheckOk = false;
    bool isLoading = false;
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        Ins = this;

#if UNITY_IPHONE
        platform = "/ios";
#elif UNITY_ANDROID
        platform = "/android";
#else
        platform = "/windows";
#endif
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("<color=red>未连接网络</color>");
            isVersionCheckOk = false;
            return;
        }

        base.StartCoroutine(LoadResFromServer("files.txt", (DownloadHandler d) =>
        {
            string[] files = d.text.Split('\n');
            for (int i = 0; i < files.Length; i++)
            {
                if (!files[i].Equals(string.Empty))
                {
                    var name_md5 = files[i].Split('|');
                    bundlesVer[name_md5[0]] = name_md5[1];
                }
            }

            isVersionCheckOk = true;
            LoadNextRes();
        }));
    }

    Dictionary<string, AssetBundle> loadedAssetBundle = new Dictionary<string, AssetBundle>();
    Dictionary<string, string> bundlesVer = new Dictionary<string, string>();

    //即将要下载的资源队列
    Queue<ResLoad> ServerloadList = new Queue<ResLoad>();

    /// <summary>
    /// 加载release资源
    /// </summary>
    /// <param name="path">文件路径</param>
    /// <param name="succCall">加载成功回调</param>
    /// <param name="proCall">进度回调</param>
    /// <param name="failCall">失败回调</param>
    public static void LoadResAsync<T>(string path, UnityAction<T> succCall = null,bool checkMd5 = true, UnityAction<float> proCall = null, UnityAction<string> failCall = null) where T : Object
    {
        if (null == Ins)
        {
            return;
        }

        if (succCall == null)
        {
            Ins.LoadResAsy(path, null,checkMd5, proCall, failCall);
        }
        else
        {
            Ins.LoadResAsy(path, (Object r) =>
            {
                succCall(r == null ? null :r as T);
            }, checkMd5,proCall, failCall);
        }
    }

    /// <summary>
    /// 加载相应的文件
    /// </summary>
    /// <param name="path"></param>
    /// <param name="call"></param>
    /// <param name="checkMd5"></param>
    /// <param name="proCall"></param>
    /// <param name="failCall"></param>
    void LoadResAsy(string path, UnityAction<Object> call, bool checkMd5 ,UnityAction<float> proCall = null , UnityAction<string> failCall= null)
    {

        string relativePath = string.Format("/resources/{0}", path.ToLower());
        string localPath = string.Format("{0}{1}", API.DataPath, relativePath);

        if (checkMd5)
        {
            string md5 = string.Empty;
            if (bundlesVer.TryGetValue(relativePath, out md5) && File.Exists(localPath) && md5 == Utils.md5file(localPath))
            {
                if (call != null)
                {
                    LoadLocalAssetBundle(relativePath, call);
                }

                if (proCall != null)
                {
                    proCall(1);
                }

                LoadNextRes();
            }
            else
            {
                if (isLoading)
                {
                    ServerloadList.Enqueue(new ResLoad(path, call,proCall,failCall));
                }
                else
                {
                    base.StartCoroutine(LoadResFromServer(relativePath, (DownloadHandler r) => {
                        if (checkMd5)
                        {
                            string filePath = API.DataPath + Path.GetDirectoryName(relativePath);

                            Debug.Log("loadResources........................ 写入本地！");
                            if (!Directory.Exists(filePath))
                            {
                                Directory.CreateDirectory(filePath);
                            }
                            File.WriteAllBytes(localPath, r.data);

                            //删除缓存
                            AssetBundle ab = null;
                            if (loadedAssetBundle.TryGetValue(relativePath, out ab))
                            {
                                ab.Unload(true);
                                loadedAssetBundle.Remove(relativePath);
                            }
                        }

                        if (call != null) LoadLocalAssetBundle(relativePath, call);
                        LoadNextRes();

                    }, proCall,failCall));
                }
            }
        }
        else
        {
            if (isLoading)
            {
                ServerloadList.Enqueue(new ResLoad(path, call, proCall, failCall));
            }
            else
            {
                base.StartCoroutine(LoadResFromServer(relativePath, (DownloadHandler r) => {

                    if (call != null) LoadLocalAssetBundle(relativePath, call);
                    LoadNextRes();

                }, proCall, failCall));
            }
        }
    }

    IEnumerator LoadResFromServer(string relativePath, UnityAction<DownloadHandler> call, UnityAction<float> proCall = null, UnityAction<string> failCall = null)
    {
        string serverPath = string.Format("{0}{1}/{2}", url, platform, relativePath);
        Debug.Log("loadResources........................ 开始下载！" + serverPath + ":::" + Time.realtimeSinceStartup);
        isLoading = true;

        UnityWebRequest uwr = UnityWebRequest.Get(serverPath);
        uwr.timeout = 10;
        if (proCall != null)
        {
            uwr.SendWebRequest();
            while (!uwr.isDone)
            {
                proCall(uwr.downloadProgress);
                yield return null;
            }
        }
        else
        {
            yield return uwr.SendWebRequest();
        }

        if (uwr.isNetworkError || uwr.isHttpError)
        {
            if (failCall != null)
                failCall(uwr.error);

            Debug.Log("=============load error==============" + uwr.error);
            isLoading = false;
            uwr.Dispose();
            LoadNextRes();
            yield break;
        }

        if (uwr.isDone && proCall != null)
            proCall(1);

        Debug.Log("loadResources........................ 下载完成！" + Time.realtimeSinceStartup);
        isLoading = false;

        if (call != null) call(uwr.downloadHandler);
        uwr.Dispose();
    }

    /// <summary>
    /// 交付回调
    /// </summary>
    void LoadLocalAssetBundle(string relativePath, UnityAction<Object> call)
    {
        AssetBundle ab = null;
        if (!loadedAssetBundle.TryGetValue(relativePath, out ab))
        {
            ab = AssetBundle.LoadFromFile(string.Format("{0}{1}", API.DataPath, relativePath));
            loadedAssetBundle[relativePath] = ab;
        }

        if (null != ab)
        {
            call(ab.LoadAsset(Path.GetFileName(relativePath)));
        }
        else
        {
            call(null);
        }
    }

    /// <summary>
    /// 加载下一次的资源
    /// </summary>
    void LoadNextRes()
    {
        if (ServerloadList.Count > 0)
        {
            ResLoad r = ServerloadList.Dequeue();
            LoadResAsy(r.path, r.call, true, r.proCall, r.failCall);
        }
    }
}
