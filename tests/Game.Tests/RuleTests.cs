using System.Collections.Generic;
using System.Linq;
using MiniFramework;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: tables, strings, the player's data and the framework.</summary>
public class RuleTests
{
    [Fact]
    public void TablesAnswerLisDicAndTemAsTheirCommentsSay()
    {
        World.Fresh();
        Assert.Equal(122, LevelTemplate.Lis().Count);
        Assert.Empty(LevelTemplate.Lis(100));
        Assert.Single(LevelTemplate.Lis(1001));
        Assert.Empty(LevelTemplate.Lis(1001, 2));
        Assert.Same(LevelTemplate.Tem(1005), LevelTemplate.Tem("1005"));
        Assert.Null(LevelTemplate.Tem(999));
        Assert.Equal(new[] { "1" }, RewardsTemplate.Lis(1).Select(r => r.key));
        Assert.Equal("cloth_04", RewardsTemplate.Tem(1).itemId);
        Assert.Empty(StoreTemplate.Lis("No"));
        Assert.Equal("st20200318stgnoads", StoreTemplate.Tem("NoAds").IapId);
        Assert.NotNull(UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "blank"));
    }

    [Fact]
    public void LevelItemsFollowLevelTemplateAndStringsFallBackToEmpty()
    {
        World.Fresh();
        Assert.Equal(LevelTemplate.Dic().Keys.Select(int.Parse).OrderBy(k => k), Conf.levelItems.list.Select(l => l.key));
        Assert.Equal(1, Conf.levelItems.Tem(1118).storyType);
        Assert.Equal(29, Conf.levelItems.Tem(1118).storyNum);
        Assert.True(Conf.levelItems.Tem(1119).isBranchTip);
        Assert.Equal("Level {0}", Common.GetString("10037"));
        Assert.Equal(string.Empty, Common.GetString("no such key"));
    }

    [Fact]
    public void LevelPassesGoldAndProgressSurviveAReload()
    {
        World.Fresh();
        UserData u = UserData.Single;
        int refreshes = 0;
        MsgHandle.Instance.Add(Define.Msg.REFRESH_GOLD, () => refreshes++);
        u.PassLevel(1001);
        Assert.True(u.IsFirstPass(1001));
        Assert.Equal(1002, u.maxUnlockLevel);
        u.PassLevel(1001);
        Assert.False(u.IsFirstPass(1001));
        Assert.Equal(1002, u.maxUnlockLevel);
        u.gold += 50;
        Assert.Equal(1, refreshes);
        u.currLevel = 1002;

        World.Fresh(keepData: true);
        Assert.Equal(150, UserData.Single.gold);
        Assert.Equal(1002, UserData.Single.currLevel);
        Assert.Equal(1002, UserData.Single.maxUnlockLevel);
    }

    [Fact]
    public void UnlockWearsOutfitsAndFurnitureAndRewardsGoInOrder()
    {
        World.Fresh();
        UserData u = UserData.Single;
        Assert.True(u.CheckIsOwn("sofa_01"));
        Assert.Equal("cloth_04", u.GetActiveItem().key);
        u.UnLock(ItemTemplate.Tem("cloth_04"));
        Assert.True(u.CheckIsOwn("cloth_04"));
        Assert.Equal(4, u.GetEquipDressIndex(UserData.DressType.cloth));
        Assert.Equal(RewardsTemplate.Tem(2).itemId, u.GetActiveItem().key);
        u.UnLock(ItemTemplate.Tem("sofa_02"));
        Assert.Equal(2, u.GetEquipDressDic()["sofa"]);
        Assert.True(u.unLockDress.ContainsKey("sofa"));
        Assert.False(u.unLockDress.ContainsKey("cloth"));
    }

    [Fact]
    public void BranchProgressRunsToTheEndAndResets()
    {
        World.Fresh();
        UserData u = UserData.Single;
        StoriesItems.StoriesItem video = Conf.storiesItems.list.First(s => s.type == 1);
        StoriesItems.StoriesItem paid = Conf.storiesItems.list.First(s => s.type == 2);
        Assert.False(u.CheckBranchLevelUnlokck(video, video.begin));
        u.UnlockBranch(video, video.begin);
        Assert.True(u.CheckBranchLevelUnlokck(video, video.begin));
        Assert.False(u.CheckBranchLevelUnlokck(video, video.begin + 1));
        Assert.False(u.CheckBranchLevelUnlokck(paid, paid.begin));
        u.PassBranch(video, video.begin);
        Assert.Equal(video.begin + 1, u.GetBranchCurrLevel(video));
        u.UnlockBranch(video, video.begin + 1);
        Assert.True(u.CheckBranchLevelUnlokck(video, video.begin + 1));
        u.PassBranch(video, video.end - 1);
        Assert.Equal(video.end, u.GetBranchCurrLevel(video));
        Assert.Equal((float)(video.end - video.begin) / u.GetBranchProCnt(video), u.GetBranchProcess(video));
        u.FristPassBranch(video);
        u.ResetBranch(video);
        Assert.Equal(video.begin, u.GetBranchCurrLevel(video));
        Assert.True(u.IsFristPassBranch(video));
    }

    [Fact]
    public void AnUnpaidPurchaseGrantsNothingAndSigninIsDueOnceADay()
    {
        World.Fresh();
        UserData u = UserData.Single;
        bool called = false;
        u.Buy("NoAds", UserData.IapType.NoAds, StoreTemplate.Tem("NoAds").IapId, UserData.IapFrom.Home, () => called = true);
        u.RestorePurchase(() => called = true);
        Assert.False(called);
        Assert.False(u.isNoADS);
        Assert.Equal(0, u.SigninIndex());
        u.AwardSignin();
        Assert.Equal(-1, u.SigninIndex());
    }

    [Fact]
    public void AMessageReachesOnlyHandlersOfItsArgumentTypes()
    {
        World.Fresh();
        var got = new List<string>();
        MsgHandle.Instance.Add<int>("M", i => got.Add("int " + i));
        MsgHandle.Instance.Add<int, bool>("M", (i, b) => got.Add("int,bool"));
        MsgHandle.Instance.Add<long>("M", l => got.Add("long"));
        MsgHandle.Instance.Dispatcher("M", 3);
        MsgHandle.Instance.Dispatcher("N", 3);
        Assert.Equal(new[] { "int 3" }, got);
    }

    [Fact]
    public void TheGridRefreshesTheIdsGoToCellAsksFor()
    {
        World.Fresh();
        var viewport = new GameObject("Viewport", typeof(RectTransform));
        viewport.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 250);
        var content = new GameObject("Content", typeof(RectTransform));
        content.transform.SetParent(viewport.transform);
        var item = new GameObject("Item", typeof(RectTransform));
        item.transform.SetParent(viewport.transform);
        LoopLayoutGrid grid = content.AddComponent<LoopLayoutGrid>();
        grid.cellSize = new Vector2(100, 100);
        grid.template = item.GetComponent<RectTransform>();
        grid.totalCount = 20;
        var shown = new List<int>();
        int created = 0;
        grid.onCreateCellCall = (id, t, i) => created++;
        grid.onRefreshCellCall = (id, t, i) => shown.Add(id);
        grid.Reset();
        Assert.Equal(9, created);
        shown.Clear();
        grid.GoToCell(10, 0);
        Assert.Equal(Enumerable.Range(9, 9), shown);
        Assert.Equal(9, created);
    }
}
