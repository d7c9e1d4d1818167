/*
 * The dress-up shop, where the player buys or equips character skins (currType 1) or room
 * furniture (currType 2). Two looping grids are driven by callbacks: the type grid lists dress
 * type names, and the item grid lists the item keys of the selected type read from RollerTemplate.
 * Each cell is named after its data (the type index or the item key) so its click handler can find
 * what it stands for. OnClick handles buying with gold, buying through a rewarded ad, jumping to
 * the stories view, or equipping an owned item, and then redraws the items. Closing the shop saves
 * the equipped furniture and returns to the home view.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MiniFramework;
using UnityEngine;
using UnityEngine.UI;

public class DressUpView : BaseView
{
    private Transform root;
    /// <summary>
    /// Cell widgets in the order the grids created them; refresh callbacks index them by the cell
    /// index the grid passes in.
    /// </summary>
    List<Widget.DressTypeItem> DressTypeItemList = new List<Widget.DressTypeItem>();
    List<Widget.DressItem> DressItemList = new List<Widget.DressItem>();
    private ItemTemplate currSelect;
    public int currType;
    /// <summary>
    /// Index into names of the type whose items are listed; the type grid highlights the cell with
    /// this id.
    /// </summary>
    private int currSelectType;
    private LoopLayoutGrid typeLlg;
    private LoopLayoutGrid itemLlg;
    private bool IsClick;
    private List<string> names;
    /// <summary>
    /// Item keys of the current type, indexed by the item grid's data id.
    /// </summary>
    private string[] itemNames;

    #region MonoBehaviour

    private void Awake()
    {
        root = transform.Find("DressNode");
        typeLlg = root.Find("DressTypeScrollView/Viewport/Content").GetComponent<LoopLayoutGrid>();
        itemLlg = root.Find("DressItemScrollView/Viewport/Content").GetComponent<LoopLayoutGrid>();
        EventHandle.RegistEvent<EventHandle.Click>(root.Find("Close"), OnClose);

        // Redraws the items whenever the gold total changes; removed again in OnDestroy.
        MsgHandle.Instance.Add(Define.Msg.REFRESH_GOLD, OnGoldRefresh);
        GoldView.Show();

        typeLlg.onCreateCellCall = OnCreateCellCall;
        typeLlg.onRefreshCellCall = OnRefreshCellCall;

        itemLlg.onCreateCellCall = OnCreateItemCellCall;
        itemLlg.onRefreshCellCall = OnRefreshItemCellCall;
    }
    /*------按钮功能--------------*/
    private void OnClose(GameObject obj)
    {
        API.ShowOrHideBanner(true);
        // Only for furniture: for each furniture type 3 to 9 the equipped index is read from the
        // equipped-dress dictionary and saved under a key like "<TypeName>_0<index>", e.g. index 2
        // gives "<TypeName>_02". A type missing from the dictionary makes the indexer throw.
        if (currType == 2)
        {
            var data = UserData.Single.GetEquipDressDic();
            for (int i = 3; i <= 9; i++)
            {
                string key = ((UserData.DressType)i).ToString();
                var index = data[key];
                string itemKey = key + "_0" + index;

                UserData.Single.SendSaveFurniture(itemKey);
            }
        }

        CameraController.Instanse.ResetCamera();
        // Slides the panel 1200 units down over 0.3 seconds, and only after it ends shows the
        // guide, shows the bottom banner again, closes and opens the home view.
        root.DOLocalMoveY(root.localPosition.y - 1200, 0.3f, false).OnComplete(() =>
        {
            MsgHandle.Instance.Dispatcher(Define.Msg.GUIDE_SHOW, true);
            MsgHandle.Instance.Dispatcher(Define.Msg.HOME_CROSS, 3, true);// 底部banner
            Close();
            UIManager.OpenWindow<HomeView>();
        });
    }

    public void OnClick(ItemTemplate config)
    {
        // IsClick is set only while a rewarded ad is pending, so taps during that time just show a
        // message.
        if(IsClick)
        {
            MessageBox.Create(Common.GetString("10000"));
            return;
        }
        // The gold check applies to any unowned item whatever its BuyType. For example, with 150
        // gold a 200-coin item opens CoinNotEnoughView, while with 250 gold it can be bought with
        // 50 left.
        if (UserData.Single.gold < config.productPrice && !UserData.Single.CheckIsOwn(config.key))
        {
            UIManager.OpenWindow<CoinNotEnoughView>();
            return;
        }
        // Tapping the item already selected does nothing, except for ad-priced items, which can be
        // tapped again to start another ad.
        if (currSelect != null && currSelect.key == config.key && config.BuyType != 2)
            return;
        currSelect = config;

        string containName = config.ContainsParts;
        // BuyType 2 unlocks through a rewarded ad, 1 with gold, and 4 leaves the shop for the
        // stories view; other values change nothing but the selection and the redraw.
        if (!UserData.Single.CheckIsOwn(config.key))
        {
            if (config.BuyType == 2)
            {
                IsClick = true;
                AdsManager.ShowRewardAds(currType == 1 ? AdsManager.ERewardVideoType.GetSkin_shop : AdsManager.ERewardVideoType.GetFurniture_shop, success =>
                {
                    if (success)
                    {
                        var userData = UserData.Single;
                        userData.UnLock(config);
                        if (currType == 1)
                        {
                            userData.SendGetSkin(config.key, config.BuyType, UserData.SkinSource.DRESSUP);
                            MsgHandle.Instance.Dispatcher(Define.Msg.CHANGE_SKIN, userData.GetEquipDressIndex(UserData.DressType.cloth), userData.GetEquipDressIndex(UserData.DressType.hair), userData.GetEquipDressIndex(UserData.DressType.shoes));
                            MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_DRESS_EFF, 0);

                            DeltaDNAEventHelper.TrackRewardedVideoEvent(API.DdnaLevelId, AdsManager.ERewardVideoType.GetSkin_shop.ToString(), UserData.RewardType.Skin.ToString(), 1);
                        }
                        else
                        {
                            UserData.Single.SendGetFurniture(config.key, config.BuyType, UserData.SkinSource.DRESSUP);
                            MsgHandle.Instance.Dispatcher(Define.Msg.CHANGE_DECORATION, config.Index, containName);

                            DeltaDNAEventHelper.TrackRewardedVideoEvent(API.DdnaLevelId, AdsManager.ERewardVideoType.GetFurniture_shop.ToString(), UserData.RewardType.Furniture.ToString(), 1);
                        }

                        // The grid is redrawn here as well as at the end of OnClick, because the
                        // ad result arrives later and must show the item as owned.
                        itemLlg.Reset();
                        IsClick = false;
                    }
                    else
                    {
                        MessageBox.Create(Common.GetString("10026"));
                        IsClick = false;
                    }
                }, () =>{ IsClick = false; }, null, true);
            }
            else if (config.BuyType == 1)
            {
                var userData = UserData.Single;
                // Cannot go below zero here: an unowned item only reaches this branch when gold is
                // at least its price.
                userData.gold -= config.productPrice;
                DeltaDNAEventHelper.TrackGameEconomyEvent(API.DdnaLevelId, userData.gold.ToString(), "Coin", config.productPrice, false, currType == 1 ? UserData.CoinChange.DressSkin.ToString() : UserData.CoinChange.DressFurniture.ToString());
                userData.UnLock(config);
                if (currType == 1)
                {
                    userData.SendGetSkin(config.key, config.BuyType, UserData.SkinSource.DRESSUP);
                    MsgHandle.Instance.Dispatcher(Define.Msg.CHANGE_SKIN, userData.GetEquipDressIndex(UserData.DressType.cloth), userData.GetEquipDressIndex(UserData.DressType.hair), userData.GetEquipDressIndex(UserData.DressType.shoes));
                    MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_DRESS_EFF, 0);
                }
                else
                {
                    userData.SendGetFurniture(config.key, config.BuyType, UserData.SkinSource.DRESSUP);
                    MsgHandle.Instance.Dispatcher(Define.Msg.CHANGE_DECORATION, config.Index, containName);
                }
            }
            else if(config.BuyType == 4)
            {
                // The shop is closed and the home view opened before the stories view, so the
                // stories view ends up above the home view.
                Close();
                CameraController.Instanse.ResetCamera();
                UIManager.OpenWindow<HomeView>();

                UserData.Single.isBranchMark = true;
                UIManager.OpenWindow<StoriesView>();

                UserData.Single.SendPremiumStoryMT(UserData.PremiumStoryType.dress);
            }
        }
        else
        {
            // An owned item is equipped, saved and shown straight away, with no cost.
            var userData = UserData.Single;
            userData.AddEquipDress(config.key);
            userData.SaveDressInfo();
            userData.AddToShow(config);
            if (currType == 1)
            {
                MsgHandle.Instance.Dispatcher(Define.Msg.CHANGE_SKIN, userData.GetEquipDressIndex(UserData.DressType.cloth), userData.GetEquipDressIndex(UserData.DressType.hair), userData.GetEquipDressIndex(UserData.DressType.shoes));
                MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_DRESS_EFF, 0);
            }
            else
            {
                MsgHandle.Instance.Dispatcher(Define.Msg.CHANGE_DECORATION, config.Index, containName);
            }

        }
        // Runs on every path that gets this far, including just after an ad is started, so prices,
        // ownership and selection are redrawn.
        itemLlg.Reset();
    }
    #endregion

    #region API
    public override void Init(params object[] objects)
    {
        // objects[0] must be 1 or 2; any other value leaves names empty, and names[0] below then
        // throws.
        currType = int.Parse(objects[0].ToString());
        // Hides the bottom banner while the shop is open; OnClose shows it again.
        MsgHandle.Instance.Dispatcher(Define.Msg.HOME_CROSS, 3, false);
        DressTypeItemList.Clear();
        names = new List<string>();
        if (currType == 1)
        {
            for (int i = 0; i <= 2; i++)
            {
                names.Add(((UserData.DressType)i).ToString());
            }
        }
        else if (currType == 2)
        {
            for (int i = 3; i <= 9; i++)
            {
                names.Add(((UserData.DressType)i).ToString());
            }
        }
        typeLlg.totalCount = (uint)names.Count;
        typeLlg.Reset();

        // The item grid starts on the first type; its entry in RollerTemplate holds a
        // comma-separated list of item keys.
        itemNames = RollerTemplate.Tem(names[0]).Items.Split(',');
        itemLlg.totalCount = (uint)itemNames.Length;
        itemLlg.Reset();
    }
    #endregion

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MsgHandle.Instance.Remove(Define.Msg.REFRESH_GOLD, OnGoldRefresh);
        this.StopAllCoroutines();
    }

    #region Item

    private void OnGoldRefresh()
    {
        itemLlg.Reset();
    }

    private void OnCreateItemCellCall(int id, Transform trs, int index)
    {
        // Each cell registers one click handler when it is created; since grid cells are reused,
        // the handler looks up the item by the cell's current name rather than by a captured
        // value.
        DressItemList.Add(Widget.DressItem.Create(trs));
        EventHandle.RegistEvent<EventHandle.Click>(trs, g =>
        {
            var itemName = g.name;
            var config = ItemTemplate.Tem(itemName);
            OnClick(config);
        });
    }
    private void OnRefreshItemCellCall(int id, Transform trs, int index)
    {
        ItemTemplate it = ItemTemplate.Tem(itemNames[id]);
        // The cell name becomes the item key so the click handler above can look the item up.
        trs.name = itemNames[id];
        DressItemList[index].Refresh(it);
    }
    #endregion

    #region Tpye

    private void OnCreateCellCall(int id, Transform trs, int index)
    {
        DressTypeItemList.Add(Widget.DressTypeItem.Create(trs));
        EventHandle.RegistEvent<EventHandle.Click>(trs, g =>
        {
            // The type cell's name is its data id, set in OnRefreshCellCall, which indexes names.
            var i = int.Parse(g.name);
            currSelectType = i;
            typeLlg.Reset();
            itemNames = RollerTemplate.Tem(names[i]).Items.Split(',');
            itemLlg.totalCount = (uint)itemNames.Length;
            itemLlg.Reset();
        });
    }

    private void OnRefreshCellCall(int id, Transform trs, int index)
    {
        // Names the cell with its data id for the click handler in OnCreateCellCall.
        trs.name = id.ToString();
        Widget.DressTypeItem typeItem = DressTypeItemList[index];
        typeItem.Refresh(names[id]);
        typeItem.OnSelect(currSelectType == id);
    }
    #endregion
}
