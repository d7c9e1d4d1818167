/*
 * Side-story selection panel with a looping grid of stories and a paged banner of adsImgList
 * sprites. Awake caches child transforms, wires the close and restore buttons, adjusts layout for
 * notched and narrow screens, subscribes to the purchase message and hands the grids their cell
 * callbacks. Init marks the branch screen as seen, sizes and resets both grids and sends messages
 * hiding home elements, which OnClose sends again with true. Tapping a story opens its level when
 * unlocked; otherwise type 1 is gated by a rewarded ad and type 2 by a purchase.
 */
using DG.Tweening;
using MiniFramework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Widget;

public class StoriesView : BaseView
{
    private Transform restoreBtn;
    private Transform item;
    private Transform adsItem;
    private Transform content;
    private Transform con;
    private RectTransform contentRect;
    private RectTransform scrollPoint;
    private LoopLayoutGrid llg;
    private PageView pv;
    private LoopLayoutGrid adsLlg;
    private List<StoriesItem> caches = new List<StoriesItem>();

    public Sprite[] adsImgList;
    private bool isStorePurchased;
    private void Awake()
    {
        // The panel is kept on close instead of destroyed, so Awake wiring happens once while Init
        // runs on each opening.
        closeIsDestroy = false;
        con = transform.Find("Con");
        restoreBtn = transform.Find("Con/ReStore");
        scrollPoint = transform.Find("Con/ScrollView").GetComponent<RectTransform>();
        content = transform.Find("Con/ScrollView/Viewport/Content");
        item = transform.Find("Con/ScrollView/Viewport/Item");
        adsItem = transform.Find("Con/PageView/Viewport/Item");
        contentRect = content.GetComponent<RectTransform>();
        llg = content.GetComponent<LoopLayoutGrid>();
        pv = transform.Find("Con/PageView").GetComponent<PageView>();
        adsLlg = transform.Find("Con/PageView/Viewport/Content").GetComponent<LoopLayoutGrid>();
        EventHandle.RegistEvent<EventHandle.Click>(transform.Find("Con/CloseBtn"), OnClose);
        EventHandle.RegistEvent<EventHandle.Click>(restoreBtn, OnRestore);
        if (WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport())
        {
            var t = transform.Find("Con/Tittle");
            Vector3 pos = t.localPosition;
            // On notched devices the title drops 90 units.
            t.localPosition = new Vector3(pos.x, pos.y - 90f, pos.z);
        }
        // Only narrower screens shrink cells, spacing and the item template, by the screen aspect
        // divided by the threshold: on 1080x2340, 0.4615 / 0.5598 gives about 0.82, so a 300-wide
        // cell becomes about 247.
        if (Screen.width * 1.0f / Screen.height < 0.55979455f)
        {
            var spacing = llg.spacing;
            var cellSize = llg.cellSize;
            float scale = (Screen.width * 1.0f / Screen.height) / 0.55979455f;
            llg.cellSize = new Vector2(cellSize.x * scale, cellSize.y * scale);
            llg.spacing = new Vector2(spacing.x * scale, spacing.y * scale);
            var v2 = item.GetComponent<RectTransform>().sizeDelta;
            item.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x * scale, v2.y * scale);
        }
        MsgHandle.Instance.Add(Define.Msg.STORIES_PURCHASE_SUCC, OnStoriesPurchased);
        llg.onCreateCellCall = OnCreate;
        llg.onRefreshCellCall = OnRefreshItemCell;
        adsLlg.onRefreshCellCall = OnRefreshAdsCell;
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
        MsgHandle.Instance.Remove(Define.Msg.STORIES_PURCHASE_SUCC, OnStoriesPurchased);
    }
    public void OnClose(GameObject g)
    {
        Close();
        // Restores what Init hid: the cross-promotion at the branch card, the guide and the gold
        // display, then replays the home animation.
        MsgHandle.Instance.Dispatcher(Define.Msg.HOME_CROSS, (int)AdsManager.EResultPosition.branchCard, true);
        MsgHandle.Instance.Dispatcher(Define.Msg.GUIDE_SHOW, true);
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, true);

        HomeView home = UIManager.GetWindow<HomeView>();
        if (home) home.OnPlayAni(true);
        UserData.isBranchMap = false;
        UserData.Single.isPremiumPopup = false;
    }
    void OnRestore(GameObject go)
    {
        UserData.Single.RestorePurchase(() => { MsgHandle.Instance.Dispatcher(Define.Msg.On_PAI_SUCCESS); });
    }
    void OpenLevel(StoriesItems.StoriesItem bt)
    {
        // Loads the resources of the story's current level first; only on success does it flag
        // branch mode and load the game scene, starting the branch level after the load. The tip
        // window closes on both outcomes.
        Map.CheckAndLoadRes(UserData.Single.GetBranchCurrLevel(bt), success =>
        {
            if (success)
            {
                MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.BRANCH_SELECT_LEVEL);
                // Set before the scene loads; TalkView reads it in Awake to choose its bubble
                // background.
                UserData.isBranchMap = true;
                API.LoadSceneAnysc(API.Scene.GAMESCENE, () =>
                {
                    API.LoadBranchLevel(true);
                    UserData.Single.SendGameStartMt(0);
                    UIManager.CloseWindow<BranchTipView>();
                });
            }
            else
            {
                UIManager.CloseWindow<BranchTipView>();
            }

        });
    }

    public override void Init(params object[] objects)
    {
        base.Init();
        UserData.Single.isBranchOpened = true;
        UserData.Single.isBranchMark = true;
        isStorePurchased = UserData.Single.GetStoreTempleteUnlock(StoreTemplate.Tem("BuyPre"));
        // Restore is hidden on Android, after the store purchase, or when IAP is off.
        if (Application.platform == RuntimePlatform.Android || isStorePurchased || Common.IsIapDisabled())
        {
            restoreBtn.gameObject.SetActive(false);
        }
        // Story count comes from the config list, banner count from adsImgList, so banner ids
        // index that array.
        llg.totalCount = (uint)Conf.storiesItems.list.Count;
        llg.Reset();
        adsLlg.totalCount = (uint)adsImgList.Length;
        adsLlg.Reset();
        HomeView home = UIManager.GetWindow<HomeView>();
        if (home) home.OnPlayAni(false);
        MsgHandle.Instance.Dispatcher(Define.Msg.HOME_CROSS, (int)AdsManager.EResultPosition.branchCard, false);
        MsgHandle.Instance.Dispatcher(Define.Msg.GUIDE_SHOW, false);
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
    }



    /// <summary>
    /// Runs once per pooled cell; caches grows in creation order and is indexed by the cell's
    /// transform index in both the click handler and OnRefreshItemCell.
    /// </summary>
    void OnCreate(int id, Transform trs, int index)
    {
        caches.Add(Widget.StoriesItem.Create(trs));
        EventHandle.RegistEvent<EventHandle.Click>(trs, (GameObject go) =>
        {
            // Reads the cached item's bt when clicked, not when the cell was created.
            var bt = caches[index].bt;
            UserData.currBranchTemplete = bt;
            UserData u = UserData.Single;
            // Type 1: an unlocked current level opens at once; otherwise a successful rewarded ad
            // unlocks that level, logs the reward and opens it, and a failed ad does nothing.
            if (bt.type == 1)
            {
                int currLevel = u.GetBranchCurrLevel(bt);
                if (u.CheckBranchLevelUnlokck(bt, currLevel))
                {
                    OpenLevel(bt);
                }
                else
                {
                    AdsManager.ShowRewardAds(AdsManager.ERewardVideoType.SideStory, (bool succ) =>
                    {
                        if (succ)
                        {
                            u.UnlockBranch(bt, currLevel);
                            DeltaDNAEventHelper.TrackRewardedVideoEvent(API.DdnaLevelId, AdsManager.ERewardVideoType.SideStory.ToString(), UserData.RewardType.SideStory.ToString(), 1);
                            OpenLevel(bt);
                        }
                    }, null, null, true);
                }
            }
            else if (bt.type == 2)
            {
                // Type 2: the store purchase or an unlocked first level opens it; otherwise a
                // completed purchase sets the flag, unlocks the first level and opens it.
                if (isStorePurchased || u.CheckBranchLevelUnlokck(bt, bt.begin))
                {
                    OpenLevel(bt);
                }
                else
                {
                    var temp = StoreTemplate.Tem("BuyPre");
                    u.Buy(temp.key, UserData.IapType.Stories, temp.IapId, UserData.IapFrom.Stories, () =>
                    {
                        isStorePurchased = true;
                        u.UnlockBranch(bt, bt.begin);
                        OpenLevel(bt);
                    });
                }
            }
            else
            {
                // Any other type only shows a message box.
                MessageBox.Create(Common.GetString("10049"));
            }
        });


    }
    void OnRefreshItemCell(int id, Transform trs, int trsIndex)
    {
        caches[trsIndex].Refresh(id);
    }
    void OnRefreshAdsCell(int id, Transform trs, int trsIndex)
    {
        trs.Find("mask/icon").GetComponent<Image>().sprite = adsImgList[id];
    }

    void OnStoriesPurchased()
    {
        // Unity's overloaded null check skips a view that has been destroyed.
        if (this != null && restoreBtn != null)
        {
            restoreBtn.gameObject.SetActive(false);
            llg.Reset();
        }
    }

}
