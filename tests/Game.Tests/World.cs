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
    static bool server;
    static readonly string[] Reset = { "Game", "UnityEngine", "DOTween", "Services", "Spine" };

    static List<KeyValuePair<FieldInfo, object>> initial;

    /// <summary>
    /// Empty world: every static of the game and its stand-ins goes back to its first value (a fresh
    /// copy of a collection, a new instance of an own type); keepData leaves the saved progress as a
    /// restart would.
    /// </summary>
    public static void Fresh(bool keepData = false)
    {
        if (!server)
        {
            new GameServer.GameServerStub().Start();
            server = true;
            initial = new List<KeyValuePair<FieldInfo, object>>();
            foreach (var t in AppDomain.CurrentDomain.GetAssemblies().Where(a => Reset.Contains(a.GetName().Name)).SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters))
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
    }

    static object Copy(object v)
    {
        if (v is Array a) return a.Clone();
        Type t = v?.GetType();
        if (v is IEnumerable && !(v is string)) return Activator.CreateInstance(t, v);
        if (t != null && t.IsClass && !(v is Delegate) && !(v is UnityEngine.Object) && Reset.Contains(t.Assembly.GetName().Name)) return Activator.CreateInstance(t, true);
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

    /// <summary>Clicks the active object at a path from a root, as the host's click does.</summary>
    public static void Click(string path)
    {
        GameObject go = GameObject.Find(path);
        Assert.True(go != null && go.activeInHierarchy, "no active object at " + path);
        Assert.True(PointerInput.Click(go), "nothing takes a click at " + path);
        EngineLoop.Step();
    }
}
