/*
 * Steps a role's visuals through a sequence. Each PlayAction shows the next sprite from imgList,
 * activates the next transform from trsList and, if enabled, starts a one-time mosaic ramp on the
 * material's "_slider". Awake shows the first item of each list. Mark stores the current position
 * in both lists so that ResetToMark can return to it, while MyReset goes back to the start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Role))]
public class EventAction : MonoBehaviour
{
    public List<Sprite> imgList;
    public bool isImgLoop = false;
    /// <summary>
    /// Index of the next sprite to show, not the one on screen; ImgHandle increments it right after
    /// assigning.
    /// </summary>
    private int imgIndex;

    public List<Transform> trsList;
    /// <summary>
    /// The transform TrsHandle last activated; it is switched off before the next one is switched
    /// on.
    /// </summary>
    private Transform currTrs;
    public bool isTrsLoop = false;
    private int trsIndex;

    public bool isMosaic = false;
    private float mosaicVal;

    private SpriteRenderer spriteRenderer;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        ImgHandle();
        TrsHandle();
    }

    public void MyReset()
    {
        // Stopping a running DelayMosaic keeps it from writing "_slider" again after it is cleared
        // below.
        StopAllCoroutines();
        imgIndex = 0;
        ImgHandle();
        trsIndex = 0;
        TrsHandle();
        mosaicVal = 0;
        spriteRenderer.material.SetFloat("_slider", 0);
    }

    private int imgMarkIndex;
    private int trsMarkIndex;
    public void Mark()
    {
        // Indices already point past the item shown, so subtracting 1 marks the current one; a
        // looping list wrapped to 0 is showing its last item.
        imgMarkIndex = (isImgLoop && imgIndex == 0 && imgList != null ? imgList.Count : imgIndex) - 1;
        trsMarkIndex = (isTrsLoop && trsIndex == 0 && trsList != null ? trsList.Count : trsIndex) - 1;
    }

    public void ResetToMark()
    {
        StopAllCoroutines();
        imgIndex = imgMarkIndex;
        trsIndex = trsMarkIndex;
        mosaicVal = 0;
        // The mark index is the item shown at Mark time, so ImgHandle shows it again and moves
        // past it: a mark of 2 shows imgList[2] and leaves imgIndex at 3.
        ImgHandle();
        TrsHandle();
        spriteRenderer.material.SetFloat("_slider", 0);
    }

    public void PlayAction()
    {
        ImgHandle();
        TrsHandle();
        MosaicHandle();
    }

    void ImgHandle()
    {
        if (imgList == null || imgList.Count <= 0)
        {
            return;
        }

        // A non-looping list stops here once exhausted, so its last sprite stays on screen.
        if (!isImgLoop && imgIndex > imgList.Count - 1)
        {
            return;
        }

        spriteRenderer.sprite = imgList[imgIndex];
        imgIndex++;

        // Wrap example: with 3 sprites, showing index 2 makes imgIndex 3, which a looping list
        // resets to 0.
        if (imgIndex > imgList.Count-1 && isImgLoop)
        {
            imgIndex = 0;
        }
    }

    void TrsHandle()
    {
        if (trsList == null || trsList.Count <= 0)
        {
            return;
        }

        if (!isTrsLoop && trsIndex > trsList.Count - 1)
        {
            return;
        }

        if (currTrs != null)
        {
            currTrs.gameObject.SetActive(false);
        }

        currTrs = trsList[trsIndex];
        trsIndex++;
        currTrs.gameObject.SetActive(true);

        if (trsIndex > trsList.Count-1 && isTrsLoop)
        {
            trsIndex = 0;
        }
    }

    void MosaicHandle()
    {
        // mosaicVal works as a started flag, so the ramp runs once until MyReset or ResetToMark
        // sets it back to 0.
        if (isMosaic && mosaicVal == 0)
        {
            mosaicVal = 1;
            StartCoroutine(DelayMosaic());
        }
    }

    IEnumerator DelayMosaic()
    {
        int i = 50;

        // Fifty frames, writing 1 - i/50 after each: 0.02 on the first frame, rising to 1.0 when i
        // reaches 0.
        while (i > 0)
        {
            i--;
            yield return null;
            spriteRenderer.material.SetFloat("_slider", 1 - i * 1f / 50);
        }
    }
}
