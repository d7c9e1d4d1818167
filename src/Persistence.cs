/*
 * Keeps one object alive across scene loads. It holds shared font and sprite lists, stores eight
 * cross flags received as HOME_CROSS messages, and switches between GameScene and DressScene.
 * Loading runs as a coroutine on Ins, so an instance must have woken before LoadScene is called;
 * the action runs after the async load finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MiniFramework;
using UnityEngine.Events;
using System.Collections.Generic;

public class Persistence : MonoBehaviour {

    public static Persistence Ins = null;
    public Font font_zh;
    public List<Sprite> img_zh;
    public List<Sprite> img_en;
    public static int[] crossState = new int[8];

    void Awake()
    {
        Ins = this;
        DontDestroyOnLoad(gameObject);
        MsgHandle.Instance.Add<int, bool>(Define.Msg.HOME_CROSS, OnHomeCrossActive);
    }

    private void OnHomeCrossActive(int i, bool isActive)
    {
        // Stored inverted, with active as 0 and inactive as 1; i must lie in 0 to 7. HomeView is
        // told only when it is open.
        crossState[i] = isActive ? 0 : 1;
        var v = UIManager.GetWindow<HomeView>();
        if (v != null)
        {
            v.OnHomeCrossActive();
        }
    }

    /// <summary>
    /// Any scene but GAMESCENE maps to DressScene; if the target is already active, the action
    /// runs at once with no reload.
    /// </summary>
    public static void LoadScene(API.Scene scene, UnityAction action)
    {
        string currSceneName = SceneManager.GetActiveScene().name;
        string nextSceneName = scene == API.Scene.GAMESCENE ? "GameScene" : "DressScene";
        if (currSceneName == nextSceneName)
        {
            if (action != null)
            {
                action();
            }
        }
        else
        {
            Ins.StartCoroutine(Ins.Load(nextSceneName, action));
        }
    }

    IEnumerator Load(string sceneName, UnityAction action)
    {
        AsyncOperation asy = SceneManager.LoadSceneAsync(sceneName);
        yield return asy;
        if (action != null)
        {
            action();
        }
    }

}
