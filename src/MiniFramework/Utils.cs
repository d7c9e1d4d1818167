using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Utils
{
    /// <summary>
    /// Destroys every child; they are detached at once, so the parent can be filled again in
    /// the same frame.
    /// </summary>
    public static void RemoveAllChildren(Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Transform child = parent.GetChild(i);
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Tints the Image of trs grey (or back to white), with isChildren the Images below it too.
    /// Clicks stay on.
    /// </summary>
    public static void SetUIGrey(Transform trs, bool isGrey, bool isChildren = false)
    {
        Image img = trs.GetComponent<Image>();
        if (img != null) img.color = isGrey ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1);
        if (!isChildren) return;
        for (int i = 0; i < trs.childCount; i++) SetUIGrey(trs.GetChild(i), isGrey, true);
    }

    /// <summary>
    /// Instantiates the effect prefab at path under parent at world position pos with the
    /// given scale; it is destroyed after lifeTime seconds.
    /// </summary>
    public static GameObject PlayEffect(string path, Vector3 pos, Vector3 scale, float lifeTime, Transform parent)
    {
        GameObject go = Object.Instantiate(Resources.Load<GameObject>(path), parent);
        go.transform.position = pos;
        go.transform.localScale = scale;
        Object.Destroy(go, lifeTime);
        return go;
    }

    /// <summary>
    /// The md5 of a file as lowercase hex.
    /// </summary>
    public static string md5file(string path)
    {
        using (FileStream fs = File.OpenRead(path))
        {
            MD5 md5 = MD5.Create();
            byte[] hash = md5.ComputeHash(fs);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
