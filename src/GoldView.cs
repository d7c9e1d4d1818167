/*
 * A single on-screen gold counter. Show instantiates the prefab the first time, and Awake stores
 * the instance in ins; later calls only make it visible. It follows REFRESH_GOLD and
 * SHOW_OR_SHIDE_GOLD messages until destroyed. AddGold plays a coin animation and only then adds
 * the gold to UserData. If no instance exists, AddGold does nothing at all, so the gold is not
 * added either.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MiniFramework;
using UnityEngine;
using UnityEngine.UI;

public class GoldView : MonoBehaviour
{
    private static GoldView ins;
    private RectTransform goldItem;
    private RectTransform goldTrs;
    private Transform con;
    private Text tex;

    public static void Show()
    {
        if (ins == null)
            Instantiate(Resources.Load<GameObject>("UI/Prefab/GoldView"), UIManager.UiRoot);
        else
            ins.ShowOrShide(true);
    }

    /// <summary>
    /// 加金币也一起做了
    /// </summary>
    public static void AddGold(int gold, RectTransform sources = null, UserData.CoinChange type = UserData.CoinChange.None)
    {
        if (ins != null)
            ins.ShowEffect(sources, gold, type);
    }

    public void Awake()
    {
        ins = this;
        goldTrs = transform.Find("con/Image").GetComponent<RectTransform>();
        goldItem = transform.Find("GoldItem").GetComponent<RectTransform>();
        con = transform.Find("con");
        tex = transform.Find("con/Text").GetComponent<Text>();
        Refresh();
        MsgHandle.Instance.Add(Define.Msg.REFRESH_GOLD, Refresh);
        MsgHandle.Instance.Add<bool>(Define.Msg.SHOW_OR_SHIDE_GOLD, ShowOrShide);
        if(WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
        {
            var pos = con.localPosition;
            // Moves the counter 85 units down on notched screens.
            con.localPosition = new Vector3(pos.x, pos.y - 85, pos.z);
        }
    }

    protected void OnDestroy()
    {
        MsgHandle.Instance.Remove(Define.Msg.REFRESH_GOLD, Refresh);
        MsgHandle.Instance.Remove<bool>(Define.Msg.SHOW_OR_SHIDE_GOLD, ShowOrShide);
    }

    private void Refresh()
    {
        tex.text = UserData.Single.gold.ToString();
    }

    /// <summary>
    /// 隐藏显示金币总数
    /// </summary>
    private void ShowOrShide(bool visible)
    {
        con.gameObject.SetActive(visible);
    }

    private void ShowEffect(RectTransform sources, int gold, UserData.CoinChange type)
    {
        // Without a source the coins fly from the counter itself.
        if (sources == null)
        {
            sources = goldTrs;
        }
        StartCoroutine(GoldFly(sources.sizeDelta, sources.position, gold, type));
    }

    private IEnumerator GoldFly(Vector2 size, Vector3 pos, int goldNum, UserData.CoinChange type)
    {
        for (int i = 0; i < 3; i++)
        {
            RectTransform gold = Instantiate(goldItem, transform);
            gold.gameObject.SetActive(true);
            // Each coin starts at the source's size and shrinks or grows to its own size while it
            // flies to the counter for 0.5 seconds. On arrival it is destroyed and the counter
            // pulses to 1.1 and back over 0.05 seconds each way.
            gold.transform.localScale = new Vector3(size.x / gold.sizeDelta.x, size.y / gold.sizeDelta.y);
            gold.transform.position = pos;
            gold.transform.DOMove(goldTrs.position, 0.5f);
            gold.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
            {
                Destroy(gold.gameObject);
                goldTrs.DOScale(1.1f, 0.05f).OnComplete(() =>
                {
                    goldTrs.DOScale(1f, 0.05f);
                });
            });
            // Spawns three coins, 0.1 seconds apart.
            yield return new WaitForSeconds(0.1f);
        }

        // The starting total is read after the coins are spawned.
        int currGold = UserData.Single.gold;
        float time = 0;

        while (time <= 1.5f)
        {
            time += Time.deltaTime;
            yield return null;
            // Counts the text up in step with time. With currGold 1000 and goldNum 200, at 0.75
            // seconds it shows 1000 + 200 × 0.75 / 1.5 = 1100. The last step can run slightly past
            // 1.5 seconds, so the next line sets the exact total.
            tex.text = (currGold + (int)(goldNum * time / 1.5f)).ToString();
        }
        tex.text = (currGold + goldNum).ToString();
        UserData u = UserData.Single;
        // The stored balance changes only here, after the count-up, so code that reads
        // UserData.gold during the animation sees the old value. Tracking then gets the new total.
        UserData.Single.gold += goldNum;
        DeltaDNAEventHelper.TrackGameEconomyEvent(API.DdnaLevelId, u.gold.ToString(), "Coin", goldNum, true, type.ToString());
    }
}
