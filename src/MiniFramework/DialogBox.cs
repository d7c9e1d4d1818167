using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MiniFramework;

/// <summary>
/// A question under the UI root (prefab UI/Prefab/DialogBox): "sure" and "cancel" call their
/// action and close it; without a cancel action the cancel button is hidden. It stays until answered,
/// also over a scene change.
/// </summary>
public class DialogBox : MonoBehaviour
{
    public static void Create(string msg, UnityAction ok, UnityAction cancel)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("UI/Prefab/DialogBox"), UIManager.UiRoot);
        go.name = "DialogBox";
        Transform t = go.transform;
        t.Find("Text").GetComponent<Text>().text = msg;
        t.Find("sure").RegistEvent<EventHandle.Click>(g =>
        {
            if (ok != null) ok();
            Destroy(go);
        });
        Transform c = t.Find("cancel");
        c.gameObject.SetActive(cancel != null);
        c.RegistEvent<EventHandle.Click>(g =>
        {
            cancel();
            Destroy(go);
        });
    }

    /// <summary>
    /// Carries the unanswered questions over a scene change: true takes them off the UI root and
    /// keeps them, false puts them on top of the UI root of the scene loaded.
    /// </summary>
    public static void Keep(bool isKept)
    {
        foreach (DialogBox d in FindObjectsOfType<DialogBox>())
        {
            if (isKept)
            {
                d.transform.SetParent(null, false);
                DontDestroyOnLoad(d.gameObject);
            }
            else
            {
                d.transform.SetParent(UIManager.UiRoot, false);
            }
        }
    }
}
