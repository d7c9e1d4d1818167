// Stand-in helper: runs the services' delayed answers (rewarded video, remote config) in game time.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hidden DontDestroyOnLoad object, made on first use, that calls each action once its seconds of game time have passed.
/// </summary>
internal class ServiceClock : MonoBehaviour
{
    static ServiceClock clock;
    static List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();

    internal static void After(float seconds, Action action)
    {
        if (clock == null)
        {
            pending.Clear();
            GameObject go = new GameObject("[Services]");
            DontDestroyOnLoad(go);
            clock = go.AddComponent<ServiceClock>();
        }
        pending.Add(new KeyValuePair<float, Action>(seconds, action));
    }

    private void Update()
    {
        var due = new List<Action>();
        for (int i = pending.Count - 1; i >= 0; i--)
        {
            float left = pending[i].Key - Time.deltaTime;
            if (left <= 0)
            {
                due.Insert(0, pending[i].Value);
                pending.RemoveAt(i);
            }
            else
            {
                pending[i] = new KeyValuePair<float, Action>(left, pending[i].Value);
            }
        }
        foreach (Action a in due) a();
    }
}
