using UnityEngine;
using UnityEngine.UI;
using MiniFramework;

/// <summary>
/// A toast under the UI root (prefab UI/Prefab/MessageBox) that goes after 1.5 seconds of unscaled time.
/// </summary>
public class MessageBox : MonoBehaviour
{
    public static void Create(string msg)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("UI/Prefab/MessageBox"), UIManager.UiRoot);
        go.name = "MessageBox";
        go.transform.Find("Text").GetComponent<Text>().text = msg;
        StaticUtils.DelayToDo(go.GetComponent<MessageBox>(), 1.5f, () => Destroy(go), false);
    }
}
