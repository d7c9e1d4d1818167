/*
 * A reusable dialog that shows the story branch covering a level, with OK and Cancel callbacks.
 * Create keeps one static instance: the first call opens the window asynchronously and fills it in
 * from the open callback, and later calls refill the existing instance. Both paths store the level
 * and callbacks before calling MyInit, which reads them to pick the story name and icon.
 */
using MiniFramework;
using NativeClient;
using UnityEngine;
using UnityEngine.UI;

public class BranchTipView : BaseView
{
    private static BranchTipView ins;

    private Text nameText;
    private Image icon;
    private Transform ok;
    private Transform cancel;

    UnityEngine.Events.UnityAction onOk;
    UnityEngine.Events.UnityAction onCancle;

    int levelId;
    /// <summary>
    /// The callbacks may be null; on the first call the fields are only set once UIManager hands
    /// back the opened view.
    /// </summary>
    public static void Create(int levelId, UnityEngine.Events.UnityAction onOk = null, UnityEngine.Events.UnityAction onCancle = null)
    {
        if (ins == null)
        {
            UIManager.OpenWindow<BranchTipView>(-1, (m) =>
            {
                ins = m;
                m.levelId = levelId;
                m.onOk = onOk;
                m.onCancle = onCancle;
                ins.MyInit();
            });
        }
        else
        {
            ins.levelId = levelId;
            ins.onOk = onOk;
            ins.onCancle = onCancle;
            ins.MyInit();
        }
    }
    private void Awake()
    {
        closeIsDestroy = false;
    }

    public void MyInit()
    {
        ins.gameObject.SetActive(true);
        // Moving the view to the last sibling of the UI root draws it above every other window
        // there.
        ins.transform.SetSiblingIndex(UIManager.UiRoot.childCount - 1);
        nameText = transform.Find("Name").GetComponent<Text>();
        icon = transform.Find("Icon").GetComponent<Image>();
        ok = transform.Find("btns/sure");
        cancel = transform.Find("btns/cancel");

        cancel.gameObject.SetActive(true);
        // Handlers are registered on the first MyInit only; they call the callbacks of the latest
        // Create.
        if (ok.GetComponent<EventHandle.Click>() == null)
        {
            ok.RegistEvent<EventHandle.Click>((g) =>
            {
                // OK does not close the dialog, so onOk decides what happens next; either callback
                // may be left out.
                if (onOk != null)
                {
                    onOk();
                }
            });

            cancel.RegistEvent<EventHandle.Click>((g) =>
            {
                if (onCancle != null)
                {
                    onCancle();
                }
                Close();
            });
        }


        // Finds the first entry whose inclusive range holds levelId, e.g. levelId 12 with ranges
        // 1–10 and 11–20 picks the second; if none matches, item is left on the last entry of the
        // list.
        StoriesItems.StoriesItem item = null;
        for (int i = 0; i < Conf.storiesItems.list.Count; i++)
        {
            item  = Conf.storiesItems.list[i];
            if (levelId <= item.end && levelId >= item.begin)
            {
                break;
            }
        }
        LocalizatioTex.SetTex(nameText,Common.GetString(item.name));
        // The icon path is built from the level number alone, e.g. "branchTip/12".
        icon.sprite = ResourceManager.GetSprite("branchTip/" + levelId);
        ok.gameObject.SetActive(true);
    }
}
