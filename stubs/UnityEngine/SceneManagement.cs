// Stand-in for Unity's engine: scenes (SceneManager, Scene); the host registers a builder per scene name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        // Made on first use, so a reset of static fields leaves them working.
        static Dictionary<string, Action> scenes;
        static List<KeyValuePair<string, AsyncOperation>> loads;
        static string active;
        static Dictionary<string, Action> builders { get { return scenes ?? (scenes = new Dictionary<string, Action>()); } }
        static List<KeyValuePair<string, AsyncOperation>> pending { get { return loads ?? (loads = new List<KeyValuePair<string, AsyncOperation>>()); } }

        /// <summary>Registers the builder that makes a scene's objects (stand-in only).</summary>
        public static void Register(string sceneName, Action build) { builders[sceneName] = build; }

        public static Scene GetActiveScene() { return new Scene(active ?? ""); }

        /// <summary>Loads at once: removes the roots not kept by DontDestroyOnLoad, then builds the scene.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!builders.TryGetValue(sceneName, out var build)) throw new ArgumentException("Scene '" + sceneName + "' is not registered");
            foreach (var g in EngineLoop.objects.ToArray())
                if (!g.destroyed && g._transform._parent == null && !g.keep) EngineLoop.DestroyNow(g);
            active = sceneName;
            build();
        }

        /// <summary>Loads at the start of the next frame; the operation completes then.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }

        internal static void ProcessPending()
        {
            foreach (var p in pending.ToArray())
            {
                pending.Remove(p);
                LoadScene(p.Key);
                p.Value.Complete();
            }
        }

        internal static void Clear() { builders.Clear(); pending.Clear(); active = ""; }
    }
}
