using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using MiniFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game per test: objects, statics and saved data are reset, the server stand-in runs
/// in-process, and frames run in game time with a short real pause so downloads can land.
/// </summary>
public static class World
{
    static bool serverStarted;
    static readonly Assembly[] ResetAssemblies = { typeof(UserData).Assembly, typeof(GameObject).Assembly, typeof(DG.Tweening.DOTween).Assembly, typeof(IapStore).Assembly, typeof(Spine.Skeleton).Assembly };

    static List<KeyValuePair<FieldInfo, object>> initial;

    /// <summary>
    /// Empty world: every static of the game and its stand-ins goes back to its first value (a fresh
    /// copy of a collection, a new instance of an own type); keepData leaves the saved progress as a
    /// restart would.
    /// </summary>
    public static void Fresh(bool keepData = false)
    {
        if (!serverStarted)
        {
            new GameServer.GameServerStub().Start();
            serverStarted = true;
            initial = new List<KeyValuePair<FieldInfo, object>>();
            foreach (var t in ResetAssemblies.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters))
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
                {
                    initial.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
                }
            }
        }
        EngineLoop.Reset();
        string data = Application.persistentDataPath;
        foreach (var p in initial)
        {
            p.Key.SetValue(null, Copy(p.Value));
        }
        Application.persistentDataPath = keepData ? data : Directory.CreateTempSubdirectory("game").FullName;
        Log = new StringWriter();
        Console.SetOut(Log);
    }

    /// <summary>What the game and the stand-ins printed since Fresh.</summary>
    public static StringWriter Log;

    static object Copy(object v)
    {
        if (v is Array a) return a.Clone();
        Type t = v?.GetType();
        if (v is IEnumerable && !(v is string)) return Activator.CreateInstance(t, v);
        if (t != null && t.IsClass && !(v is Delegate) && !(v is UnityEngine.Object) && ResetAssemblies.Contains(t.Assembly)) return Activator.CreateInstance(t, true);
        return v;
    }

    /// <summary>Starts the game as the host does and waits until home is shown.</summary>
    public static void StartToHome()
    {
        Fresh();
        Host.Start();
        WaitFor(() => UIManager.GetWindow<HomeView>() != null, 10);
    }

    /// <summary>Runs frames for the given game seconds.</summary>
    public static void Wait(float seconds)
    {
        for (int i = 0; i < seconds * 30; i++)
        {
            EngineLoop.Step();
            Thread.Sleep(1);
        }
    }

    /// <summary>Runs frames until the condition holds; fails after the given game seconds.</summary>
    public static void WaitFor(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 30 && !condition(); i++)
        {
            EngineLoop.Step();
            Thread.Sleep(1);
        }
        Assert.True(condition(), "condition not reached in " + seconds + " s");
    }

    /// <summary>Whether the object at a path as the host prints it is active.</summary>
    public static bool Active(string path)
    {
        GameObject go = Host.Find(path);
        return go != null && go.activeInHierarchy;
    }

    public static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }

    /// <summary>Plays the current level's story with the right option at each of its three choices.</summary>
    public static void PlayRight(int level)
    {
        int n = level < 2000 ? level - 1001 : 12 + level - 2001;
        for (int c = 0; c < 3; c++)
        {
            Pick(c, 1 - (n + 1 + c) % 2);
        }
    }

    /// <summary>From home, plays the level with right picks until its result screen's Continue shows.</summary>
    public static void WinFromHome(int level, string result = "ResultBView")
    {
        UserData.Single.currLevel = level;
        Click("UIRoot/HomeView/ClickArea");
        PlayRight(level);
        WaitFor(() => Active("UIRoot/" + result + "/btns/Continue") || Active("UIRoot/ChangeSkinView"), 25);
    }

    /// <summary>Waits for the level's choice and taps the option at index.</summary>
    public static void Pick(int choice, int index)
    {
        string path = "UIRoot/MainView/Actions/actionItem" + index;
        WaitFor(() => UserData.Single.ChooseId == choice && Active(path), 20);
        Click(path);
    }

    /// <summary>Clicks the active object at a path as the host prints it, as the host's click does.</summary>
    public static void Click(string path)
    {
        GameObject go = Host.Find(path);
        Assert.True(go != null && go.activeInHierarchy, "no active object at " + path);
        Assert.True(PointerInput.Click(go), "nothing takes a click at " + path);
        EngineLoop.Step();
    }
}
