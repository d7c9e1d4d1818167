using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MiniFramework;

/// <summary>
/// A question under the UI root (prefab UI/Prefab/DialogBox): "sure" and "cancel" call their
/// action and close it; without a cancel action the cancel button is hidden.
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
}
