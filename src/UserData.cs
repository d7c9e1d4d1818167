using System;
using System.Collections.Generic;
using LitJson;
using MiniFramework;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The player: level progress, gold, wardrobe and room, side stories, sign-in and purchases.
/// Saved in PlayerPrefs as one JSON blob (key "UserData") on every change.
/// </summary>
public class UserData
{
    public enum CoinChange { None, GameSuccess, CoinDouble, CoinRelive, CoinReward, DressSkin, DressFurniture, Gettips_StoryEnd }
    public enum DailyReward { SHOW_VIEW, AWARD, CLICK_DOUBLE_AWARD, GET_DOUBLE_AWARD, CLICK_NEXT_AWARD, GET_NEXT_AWARD, NO_THANKS }
    public enum GameStartType { HOME_START, LEVEL_SELECT, SUCCESS_CONTINUE, SUCCESS_RESET, GAMEOVER_NEXT, FAILED_GOLD_RELIVE, FAILED_VEDIO_RELIVE, FAILED_NOTHANKS, BRANCH_SELECT_LEVEL, BRANCH_NEXT }
    public enum IapFrom { Home, Stories }
    public enum IapType { NoAds, Stories }
    public enum NetConnect { not_connect, load_failed }
    public enum NewOutfif { Show, Reward, RewardSuccess, NoThanks }
    public enum PremiumStoryType { home, dress }
    public enum RewardType { Coins, Revive, ThirdOption, Skin, Furniture, SideStory }
    public enum SkinSource { DRESSUP, SETTLEMENT, BRANCH }
    /// <summary>The categories, outfit (0..2) then room (3..9); the names are the items' ContainsParts.</summary>
    public enum DressType { cloth, hair, shoes, curtain, wall, ground, sofa, light, table, carpet }

    /// <summary>What is saved. Dictionaries are keyed by level id, story name or category name.</summary>
    public class Data
    {
        public int currLevel = 1001;
        public int maxUnlockLevel = 1001;
        public int gold = 100;
        public int signDays;
        public bool isShake = true;
        public bool guideActive = true;
        public bool isBranchMark;
        public bool isBranchOpened;
        public string signDate = "";
        /// <summary>Owned items (besides the _01 ones).</summary>
        public List<string> owned = new List<string>();
        /// <summary>Bought store keys.</summary>
        public List<string> bought = new List<string>();
        /// <summary>Third options unlocked, "level:choose".</summary>
        public List<string> thirdOptions = new List<string>();
        /// <summary>Opened story levels.</summary>
        public List<string> branchUnlocks = new List<string>();
        /// <summary>Finished stories.</summary>
        public List<string> branchFirst = new List<string>();
        /// <summary>Passes per level.</summary>
        public Dictionary<string, int> levelPass = new Dictionary<string, int>();
        /// <summary>Highest choice passed per level.</summary>
        public Dictionary<string, int> choosePass = new Dictionary<string, int>();
        /// <summary>Levels passed per story.</summary>
        public Dictionary<string, int> branchPass = new Dictionary<string, int>();
        /// <summary>Index worn per category.</summary>
        public Dictionary<string, int> equip = new Dictionary<string, int>();
    }

    private const string PrefsKey = "UserData";
    private static UserData single;
    private readonly Data d;

    public static UserData Single
    {
        get
        {
            if (single == null)
            {
                single = new UserData();
            }
            return single;
        }
    }

    /// <summary>The story being played (set by the stories screens).</summary>
    public static StoriesItems.StoriesItem currBranchTemplete;
    /// <summary>A side story's level is on (its pass does not touch the main progress).</summary>
    public static bool isBranchMap;
    /// <summary>The level's outfit reward was taken (the result's Continue goes home).</summary>
    public static bool isLevelGetSkin;
    public static bool isSHowGdprTip;

    /// <summary>The index of the choice on screen, 0 for the first (set by ActionMap).</summary>
    public int ChooseId;
    /// <summary>Furniture just unlocked, category name to index: the room plays its change once and removes it.</summary>
    public Dictionary<string, int> unLockDress = new Dictionary<string, int>();
    public bool isPremiumPopup;

    private UserData()
    {
        string s = PlayerPrefs.GetString(PrefsKey, "");
        d = string.IsNullOrEmpty(s) ? new Data() : JsonMapper.ToObject<Data>(s);
    }

    private void Save()
    {
        PlayerPrefs.SetString(PrefsKey, JsonMapper.ToJson(d));
        PlayerPrefs.Save();
    }

    private static int Get(Dictionary<string, int> dic, object key, int def = 0)
    {
        int v;
        return dic.TryGetValue(key.ToString(), out v) ? v : def;
    }

    #region Levels
    public int currLevel
    {
        get { return d.currLevel; }
        set
        {
            d.currLevel = value;
            Save();
        }
    }

    /// <summary>The newest playable main level: one past the newest passed.</summary>
    public int maxUnlockLevel { get { return d.maxUnlockLevel; } }

    /// <summary>
    /// The main levels with data: the built-in ones (1001..BuildLevelID), plus the server's
    /// downloadable count once known, capped to the levels in the config.
    /// </summary>
    public int maxLevelCnt
    {
        get { return Math.Min(Conf.mapJD["levels"].Count, Constant.Get().BuildLevelID - 1000 + WebApi.GetMaxLevel()); }
    }

    /// <summary>Records a main level's pass (at its end, before the result screen).</summary>
    public void PassLevel(int level)
    {
        d.levelPass[level.ToString()] = Get(d.levelPass, level) + 1;
        if (level >= d.maxUnlockLevel) d.maxUnlockLevel = level + 1;
        Save();
    }

    /// <summary>True while the level has been passed exactly once.</summary>
    public bool IsFirstPass(int level)
    {
        return Get(d.levelPass, level) == 1;
    }

    /// <summary>A right pick on the level's choice chooseId.</summary>
    public void PassChoose(int level, int chooseId)
    {
        if (chooseId <= Get(d.choosePass, level, -1)) return;
        d.choosePass[level.ToString()] = chooseId;
        Save();
    }

    /// <summary>The choice (and so every earlier one) of the level was passed before.</summary>
    public bool CheckChooseIDIsPass(int level, int chooseId)
    {
        return chooseId <= Get(d.choosePass, level, -1);
    }

    public bool CheckThirdOption(int level, int chooseId)
    {
        return d.thirdOptions.Contains(level + ":" + chooseId);
    }

    public void UnLockThirdOption(int level, int chooseId)
    {
        if (CheckThirdOption(level, chooseId)) return;
        d.thirdOptions.Add(level + ":" + chooseId);
        Save();
    }
    #endregion

    #region Gold and settings
    /// <summary>Each change is saved and dispatches REFRESH_GOLD.</summary>
    public int gold
    {
        get { return d.gold; }
        set
        {
            d.gold = value;
            Save();
            MsgHandle.Instance.Dispatcher(Define.Msg.REFRESH_GOLD);
        }
    }

    public bool isShake
    {
        get { return d.isShake; }
        set
        {
            d.isShake = value;
            Save();
        }
    }

    public bool GuideActive
    {
        get { return d.guideActive; }
        set
        {
            d.guideActive = value;
            Save();
        }
    }

    public bool isNoADS { get { return d.bought.Contains("NoAds"); } }
    /// <summary>Interstitials may show.</summary>
    public bool isCheckIns { get { return !isNoADS; } }
    /// <summary>The stories button's mark was seen.</summary>
    public bool isBranchMark
    {
        get { return d.isBranchMark; }
        set
        {
            d.isBranchMark = value;
            Save();
        }
    }

    public bool isBranchOpened
    {
        get { return d.isBranchOpened; }
        set
        {
            d.isBranchOpened = value;
            Save();
        }
    }
    #endregion

    #region Wardrobe and room
    public bool CheckIsOwn(string key)
    {
        return key.EndsWith("_01") || d.owned.Contains(key);
    }

    /// <summary>Owns and wears the item; furniture also goes into unLockDress for the room's change.</summary>
    public void UnLock(ItemTemplate it)
    {
        if (!d.owned.Contains(it.key)) d.owned.Add(it.key);
        if (it.DressType == 2) unLockDress[it.ContainsParts] = it.Index;
        AddEquipDress(it.key);
        SaveDressInfo();
        AddToShow(it);
    }

    /// <summary>Wears the item "category_nn" (not saved until SaveDressInfo).</summary>
    public void AddEquipDress(string key)
    {
        int i = key.LastIndexOf('_');
        d.equip[key.Substring(0, i)] = int.Parse(key.Substring(i + 1));
    }

    public void SaveDressInfo()
    {
        Save();
    }

    /// <summary>Nothing more to do: the girl and the room show what GetEquipDressDic gives.</summary>
    public void AddToShow(ItemTemplate it)
    {
    }

    /// <summary>Every category name to the index worn (1 by default).</summary>
    public Dictionary<string, int> GetEquipDressDic()
    {
        Dictionary<string, int> dic = new Dictionary<string, int>();
        foreach (string n in Enum.GetNames(typeof(DressType)))
        {
            dic.Add(n, Get(d.equip, n, 1));
        }
        return dic;
    }

    public int GetEquipDressIndex(DressType type)
    {
        return Get(d.equip, type, 1);
    }

    public bool CheckActiveItem()
    {
        return GetActiveItem() != null;
    }

    /// <summary>The level reward to come: the first RewardsTemplate item (by key 1, 2, ...) not owned yet, or null.</summary>
    public ItemTemplate GetActiveItem()
    {
        List<RewardsTemplate> rewards = new List<RewardsTemplate>(RewardsTemplate.Dic().Values);
        rewards.Sort((a, b) => int.Parse(a.key).CompareTo(int.Parse(b.key)));
        for (int i = 0; i < rewards.Count; i++)
        {
            ItemTemplate it = ItemTemplate.Tem(rewards[i].itemId);
            if (it != null && !CheckIsOwn(it.key))
            {
                return it;
            }
        }
        return null;
    }
    #endregion

    #region Side stories
    public int GetBranchPassCnt(StoriesItems.StoriesItem bt)
    {
        return Get(d.branchPass, bt.name);
    }

    /// <summary>The levels in the story.</summary>
    public int GetBranchProCnt(StoriesItems.StoriesItem bt)
    {
        return bt.end - bt.begin + 1;
    }

    public float GetBranchProcess(StoriesItems.StoriesItem bt)
    {
        return (float)GetBranchPassCnt(bt) / GetBranchProCnt(bt);
    }

    /// <summary>The next level to play: begin + levels passed, back to begin after the end.</summary>
    public int GetBranchCurrLevel(StoriesItems.StoriesItem bt)
    {
        int level = bt.begin + GetBranchPassCnt(bt);
        return level > bt.end ? bt.begin : level;
    }

    /// <summary>Records the story's level as passed (with every level before it).</summary>
    public void PassBranch(StoriesItems.StoriesItem bt, int level)
    {
        d.branchPass[bt.name] = Math.Max(GetBranchPassCnt(bt), level - bt.begin + 1);
        Save();
    }

    /// <summary>Back to the story's first level (opened levels stay open).</summary>
    public void ResetBranch(StoriesItems.StoriesItem bt)
    {
        d.branchPass[bt.name] = 0;
        Save();
    }

    public void UnlockBranch(StoriesItems.StoriesItem bt, int level)
    {
        if (d.branchUnlocks.Contains(level.ToString())) return;
        d.branchUnlocks.Add(level.ToString());
        Save();
    }

    /// <summary>Open: every level of a purchase story (type 2) once the pack is bought, or a level opened by UnlockBranch (a video story's, level by level).</summary>
    public bool CheckBranchLevelUnlokck(StoriesItems.StoriesItem bt, int level)
    {
        return (bt.type == 2 && d.bought.Contains("BuyPre")) || d.branchUnlocks.Contains(level.ToString());
    }

    /// <summary>The story was finished (its gift given).</summary>
    public void FristPassBranch(StoriesItems.StoriesItem bt)
    {
        if (IsFristPassBranch(bt)) return;
        d.branchFirst.Add(bt.name);
        Save();
    }

    public bool IsFristPassBranch(StoriesItems.StoriesItem bt)
    {
        return d.branchFirst.Contains(bt.name);
    }
    #endregion

    #region Sign-in
    /// <summary>Today's index 0..6 in the seven days when a reward is due, -1 when signed today.</summary>
    public int SigninIndex()
    {
        return d.signDate == DateTime.Now.Date.ToString("yyyy-MM-dd") ? -1 : d.signDays % 7;
    }

    /// <summary>Records a day's reward today (a second call the same day takes the next day early).</summary>
    public void AwardSignin()
    {
        d.signDays++;
        d.signDate = DateTime.Now.Date.ToString("yyyy-MM-dd");
        Save();
    }
    #endregion

    #region Purchases
    /// <summary>Asks the store; only when paid the item is granted and callback runs.</summary>
    public void Buy(string key, IapType type, string iapId, IapFrom from, UnityAction callback)
    {
        IapStore.Purchase(iapId, paid =>
        {
            DeltaDNAEventHelper.TrackEvent("iap", key, type, from, paid);
            if (!paid) return;
            Grant(key);
            if (callback != null) callback();
        });
    }

    /// <summary>Grants each restored store item; callback runs only when something was restored.</summary>
    public void RestorePurchase(UnityAction callback)
    {
        IapStore.Restore(ids =>
        {
            List<StoreTemplate> found = new List<StoreTemplate>();
            foreach (StoreTemplate t in StoreTemplate.Dic().Values)
            {
                if (ids.Contains(t.IapId))
                {
                    found.Add(t);
                }
            }
            for (int i = 0; i < found.Count; i++)
            {
                Grant(found[i].key);
            }
            if (found.Count > 0 && callback != null) callback();
        });
    }

    public bool GetStoreTempleteUnlock(StoreTemplate t)
    {
        return d.bought.Contains(t.key);
    }

    /// <summary>Owns the store item: NoAds stops the ads, BuyPre opens the purchase stories.</summary>
    private void Grant(string key)
    {
        if (!d.bought.Contains(key)) d.bought.Add(key);
        Save();
        if (key == "NoAds") AdsManager.HideBanner();
    }
    #endregion

    #region Events (analytics)
    public void SendGameStartMt(int chooseId = 0)
    {
        DeltaDNAEventHelper.TrackEvent("gameStart", API.DdnaLevelId, chooseId);
    }

    public void SendChooseStartMT()
    {
        DeltaDNAEventHelper.TrackEvent("chooseStart", API.DdnaLevelId, ChooseId);
    }

    public void SendDailyReward(DailyReward type)
    {
        DeltaDNAEventHelper.TrackEvent("dailyReward", type, d.signDays % 7);
    }

    public void SendNewOutfifMT(NewOutfif type)
    {
        DeltaDNAEventHelper.TrackEvent("newOutfit", API.DdnaLevelId, type);
    }

    public void SendNetConnectMt(NetConnect type)
    {
        DeltaDNAEventHelper.TrackEvent("netConnect", API.DdnaLevelId, type);
    }

    public void SendGetSkin(string key, int buyType, SkinSource source)
    {
        DeltaDNAEventHelper.TrackEvent("getSkin", key, buyType, source);
    }

    public void SendGetFurniture(string key, int buyType, SkinSource source)
    {
        DeltaDNAEventHelper.TrackEvent("getFurniture", key, buyType, source);
    }

    public void SendSaveFurniture(string key)
    {
        DeltaDNAEventHelper.TrackEvent("saveFurniture", key);
    }

    public void SendPremiumStoryMT(PremiumStoryType type)
    {
        DeltaDNAEventHelper.TrackEvent("premiumStory", type);
    }
    #endregion
}
