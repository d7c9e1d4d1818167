// The start: does what Unity does for this game (data paths, scene builders, first scene, frames in
// real time) and reads commands: click PATH, key NAME, wait SECONDS, show, quit. A path names each
// object from a root; a name repeated among its siblings carries its sibling index (Item(Clone)#1).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using MiniFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Registers the three scenes, each built from the prefabs in Resources/Scenes/&lt;name&gt;, and
    /// loads the first one.
    /// </summary>
    public static void Start()
    {
        foreach (var scene in new[] { "Start", "DressScene", "GameScene" })
        {
            SceneManager.Register(scene, () =>
            {
                foreach (var file in Directory.GetFiles(Path.Combine(Resources.Root, "Scenes", scene), "*.prefab").OrderBy(f => f))
                {
                    GameObject prefab = Resources.Load<GameObject>("Scenes/" + scene + "/" + Path.GetFileNameWithoutExtension(file));
                    UnityEngine.Object.Instantiate(prefab).name = prefab.name;
                }
            });
        }
        SceneManager.LoadScene("Start");
        EngineLoop.Step();
    }

    /// <summary>
    /// Runs one command and answers with what it did; "wait" runs frames in real time.
    /// </summary>
    public static string Run(string line)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 2);
        switch (parts[0])
        {
            case "click":
                GameObject go = Find(parts[1]);
                if (go == null || !go.activeInHierarchy || !PointerInput.Click(go))
                {
                    return "no clickable object at " + parts[1] + "\n";
                }
                EngineLoop.Step();
                return Screen();
            case "wait":
                float seconds = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                for (int i = 0; i < seconds * 30; i++)
                {
                    EngineLoop.Step();
                    Thread.Sleep(33);
                }
                return Screen();
            case "key":
                KeyCode key;
                if (!Enum.TryParse(parts.Length > 1 ? parts[1] : string.Empty, out key))
                {
                    return "no key named " + line.Substring(3).Trim() + "\n";
                }
                Input.Release(key);
                EngineLoop.Step();
                return Screen();
            case "show":
                return Screen();
            case "":
                return string.Empty;
            default:
                return "unknown command: " + line + "\n";
        }
    }

    /// <summary>
    /// The object at a path as Screen prints it, or null.
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(r => r.parent == null && r.name == parts[0]))
        {
            Transform t = root;
            foreach (string part in parts.Skip(1))
            {
                int hash = part.LastIndexOf('#'), i;
                t = hash > 0 && int.TryParse(part.Substring(hash + 1), out i) && i < t.childCount && t.GetChild(i).name == part.Remove(hash) ? t.GetChild(i) : t.Find(part);
                if (t == null) break;
            }
            if (t != null) return t.gameObject;
        }
        return null;
    }

    /// <summary>A child's step in a path: its name, and its index when a sibling has the same name.</summary>
    static string PathSegment(Transform parent, int i)
    {
        string name = parent.GetChild(i).name;
        return Enumerable.Range(0, parent.childCount).Count(j => parent.GetChild(j).name == name) > 1 ? name + "#" + i : name;
    }

    /// <summary>
    /// Every active window under the UI root with its texts, clickable objects, toggles and unfilled
    /// images, then the active roles of the level.
    /// </summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        Transform root = UIManager.UiRoot;
        for (int i = 0; root != null && i < root.childCount; i++)
        {
            Transform w = root.GetChild(i);
            if (!w.gameObject.activeInHierarchy)
            {
                continue;
            }
            sb.Append("[").Append(w.name).Append("]\n");
            Describe(w, root.name + "/" + PathSegment(root, i), sb);
        }
        foreach (Role r in UnityEngine.Object.FindObjectsOfType<Role>())
        {
            Vector3 p = r.transform.localPosition;
            sb.AppendFormat("role {0} at {1:0.#},{2:0.#}\n", r.name, p.x, p.y);
        }
        return sb.ToString();
    }

    static void Describe(Transform t, string path, StringBuilder sb)
    {
        Text text = t.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            sb.AppendFormat("  {0}: \"{1}\"\n", path, text.text);
        }
        Toggle toggle = t.GetComponent<Toggle>();
        if (toggle != null)
        {
            sb.AppendFormat("  {0} * isOn={1}\n", path, toggle.isOn);
        }
        else if (t.GetComponents<Component>().Any(c => c is IPointerClickHandler))
        {
            sb.AppendFormat("  {0} *\n", path);
        }
        Image image = t.GetComponent<Image>();
        if (image != null && image.fillAmount < 1f)
        {
            sb.AppendFormat("  {0} fill={1:0.00}\n", path, image.fillAmount);
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (c.gameObject.activeSelf)
            {
                Describe(c, path + "/" + PathSegment(t, i), sb);
            }
        }
    }

    public static void Main(string[] args)
    {
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Path.GetTempPath(), "game-data");
        Directory.CreateDirectory(Application.persistentDataPath);
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        Start();
        string line;
        while ((line = input.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.Write(Run(line));
        }
    }
}
