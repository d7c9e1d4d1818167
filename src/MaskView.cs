/*
 * Plays a full-screen fade transition. ShowMask instantiates the prefab under the UI root and
 * stores a callback. Start fades the image in over 0.5 s, runs the callback while the screen is
 * fully covered, fades out over 0.3 s and destroys the mask.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MaskView : MonoBehaviour
{
    Image img;

    public static void ShowMask(UnityAction call)
    {
        Transform t = Instantiate(Resources.Load<Transform>("UI/Prefab/MaskView"), MiniFramework.UIManager.UiRoot);
        t.GetComponent<MaskView>().callBack = call;
    }

    UnityAction callBack;

    void Start()
    {
        img = GetComponentInChildren<Image>();
        StartCoroutine(Delay());
    }

    IEnumerator Delay()
    {
        float time = 0.5f;
        while (time >= 0)
        {
            time -= Time.deltaTime;
            // Alpha is 1 - time/0.5; at time 0.25 it is 0.5.
            img.color = new Color(1, 1, 1, 1 - time / 0.5f);
            yield return null;
        }
        if (callBack != null)
        {
            callBack();
        }
        time = 0.3f;
        while (time >= 0)
        {
            time -= Time.deltaTime;
            // Fade-out goes from alpha 1 to 0 over 0.3 s.
            img.color = new Color(1, 1, 1, time / 0.3f);
            yield return null;
        }
        Destroy(gameObject);
    }
}
