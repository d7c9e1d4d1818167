/*
 * Speech bubble that follows a world transform and plays a script of entries, then closes. Init
 * takes the script in args[0] and the transform in args[1]; entries are split on '#' and fields on
 * ':' as text, delay, x_y offset and flip flag, so "hello:0.5:1_6:1" waits 0.5 seconds, offsets by
 * (1, 6, 0) and mirrors the background. Each entry stays for two seconds.
 */
using DG.Tweening;
using MiniFramework;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class TalkView : BaseView
{
    Text tip;
    Image tipImg;
    Transform bg;
    Transform follow;
    /// <summary>
    /// World offset above the followed transform; an entry's x_y field replaces it for the rest of
    /// the script.
    /// </summary>
    Vector3 offset = Vector3.up * 7.1f;
    string[] arr;
    float delay;
    string temStr = string.Empty;

    private static float spaceTime = 2f;
    private void Awake()
    {
        tip = transform.Find("Image/Text").GetComponent<Text>();
        tipImg = transform.Find("Image/TipImg").GetComponent<Image>();
        // Branch maps use the other background.
        bg = transform.Find(UserData.isBranchMap? "Image/bg1" : "Image/bg");
        switch (Define.Nationa)
        {
            case "chinese":
            case "chinesetraditional":
                tip.fontSize = 50;
                tip.resizeTextForBestFit = false;
                break;
        }
    }

    public override void Init(params object[] args)
    {
        follow = (Transform)args[1];
        var tips = args[0].ToString().Split('#');
        StartCoroutine(Show(tips));
    }

    private void Update()
    {
        if (null != follow)
        {
            transform.position = ActionMap.Ins.WorldPosToUiPos(follow.position + offset);
        }
    }

    IEnumerator Show(string[] tips)
    {
        int index = 0;
        var spac = new WaitForSeconds(spaceTime);
        while (index < tips.Length)
        {
            arr = tips[index].Split(':');
            temStr = arr[0];
            if (arr.Length > 1)
            {
                // An entry without a delay field reuses the previous delay, which starts at 0.
                delay = float.Parse(arr[1], CultureInfo.InvariantCulture);
            }
            yield return new WaitForSeconds(delay);
            if (arr.Length > 2)
            {
                string[] xy = arr[2].Split('_');
                offset = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
                // Called directly so the new offset applies before the next frame.
                Update();
            }
            if (arr.Length > 3)
            {
                if (arr[3] == "1")
                {
                    bg.localScale = new Vector3(-1, 1, 1);
                }
                else
                {
                    bg.localScale = new Vector3(1, 1, 1);
                }
            }
            else
            {
                bg.localScale = new Vector3(1, 1, 1);
            }
            tipImg.transform.parent.gameObject.SetActive(true);
            bg.gameObject.SetActive(false);
            // "@name" shows the sprite UI/Emoji/name, "$text" shows the text as written, and
            // anything else is a key looked up with Common.GetString, where an empty result shows
            // "undefined".
            if (temStr.StartsWith("@"))
            {
                temStr = temStr.Substring(1);
                tipImg.sprite = Resources.Load<Sprite>(string.Format("UI/Emoji/{0}", temStr));
                tip.gameObject.SetActive(false);
                tipImg.gameObject.SetActive(true);
                bg.gameObject.SetActive(true);
            }
            else if (temStr.StartsWith("$"))
            {
                tip.text = temStr.Substring(1);
                tip.gameObject.SetActive(true);
                tipImg.gameObject.SetActive(false);
                bg.gameObject.SetActive(true);
            }
            else
            {
                var str = Common.GetString(temStr);
                tip.text = str == string.Empty ? "undefined" : str;
                tip.gameObject.SetActive(true);
                tipImg.gameObject.SetActive(false);
                bg.gameObject.SetActive(true);
            }
            yield return spac;
            index++;
        }
        yield return null;
        Close();
    }
}
