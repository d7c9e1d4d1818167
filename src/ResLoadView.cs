/*
 * Shows the loading screen. SetVaule writes the percentage, fills the bar and slides a marker
 * along it. Awake sends HOME_CROSS with (4, false) and Close sends it with (4, true). The marker's
 * travel width is the bar's preferred width scaled by the screen aspect ratio divided by a fixed
 * constant.
 */
using MiniFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ResLoadView : BaseView
{
    RectTransform women;
    Image progressImg;
    Text tex;
    float width;

    UnityAction callBack;

    void Awake()
    {
        isEscrowOn = false;
        tex = transform.Find("Tex").GetComponent<Text>();
        progressImg = transform.Find("Progress").GetComponent<Image>();
        width = progressImg.preferredWidth;
        width *= Screen.width * 1f / Screen.height / 0.55979455f;
        women = transform.Find("Progress/Women").GetComponent<RectTransform>();
        MsgHandle.Instance.Dispatcher<int, bool>(Define.Msg.HOME_CROSS, 4, false);
    }

    public override void Close()
    {

        base.Close();
        MsgHandle.Instance.Dispatcher<int, bool>(Define.Msg.HOME_CROSS, 4, true);
    }


    public void SetVaule(float progress)
    {
        if (progressImg)
        {
            // Rounds up, so 0.421 shows "43%".
            tex.text = string.Format("{0}%", Mathf.Ceil(progress * 100));
            progressImg.fillAmount = progress;
            // Fill 0.5 puts the marker at x = 0; fill 1 puts it at +width/2.
            women.anchoredPosition = Vector2.right * width * (progressImg.fillAmount - 0.5f);
        }
    }
}
