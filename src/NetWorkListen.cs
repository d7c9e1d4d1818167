/*
 * Polls network reachability once a second from a single object kept across scenes. On the first
 * reachable poll it closes itself and asks WebApi for the config.
 */
using UnityEngine;

public class NetWorkListen : MonoBehaviour
{
    private static NetWorkListen ins;

    public static void Open()
    {
        if (ins != null)
        {
            return;
        }
        GameObject go = new GameObject("NetWorkListen");
        DontDestroyOnLoad(go);
        ins = go.AddComponent<NetWorkListen>();
    }

    public static void Close()
    {
        if (ins != null)
        {
            Destroy(ins.gameObject);
        }
        // Cleared even when nothing was open, so the next Open creates a new watcher.
        ins = null;
    }

    private void Start()
    {
        InvokeRepeating("Check", 1, 1);
    }

    /// <summary>
    /// Closes before asking, so a failed ask can open a new watcher.
    /// </summary>
    private void Check()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Close();
            WebApi.GetConfig();
        }
    }
}
