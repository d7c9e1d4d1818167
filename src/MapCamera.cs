/*
 * Moves the camera holder in local space. Role adds per-frame offsets through Follow, Reset
 * returns to the position from Awake or the one passed to Reset(v), and Mark with ResetToMark
 * saves and restores one checkpoint.
 */
using MiniFramework;
using UnityEngine;

public class MapCamera : MonoBehaviour
{
    public static MapCamera Ins = null;
    private Vector3 markPos;
    private Vector3 initPos = Vector3.zero;

    private void Awake()
    {
        Ins = this;
        initPos = transform.localPosition;
    }

    public void Follow(Vector3 v)
    {
        transform.localPosition += v;
    }

    public void Reset(Vector3 v)
    {
        initPos = v;
        transform.localPosition = initPos;
    }

    public void Reset()
    {
        transform.localPosition = initPos;
    }

    public void Mark()
    {
        markPos = transform.localPosition;
    }

    public void ResetToMark()
    {
        transform.localPosition = markPos;
    }

}
