/*
 * Checks rules below the screens: template and string lookups, UserData progress, unlocks and
 * saving, and MsgHandle dispatch by argument types. Each test begins with World.Fresh, so statics
 * and saved data start from their first values.
 */
using System.Collections.Generic;
using System.Linq;
using MiniFramework;
using Xunit;

/// <summary>The rules the features rest on: tables, strings, the player's data and the framework.</summary>
public class RuleTests
{
    [Fact]
    public void TablesAnswerLisDicAndTemAsTheirCommentsSay()
    {
        World.Fresh();
        // Lis with no argument lists all 122 levels. A key with no rows gives an empty list, 1001
        // gives one row, and a second argument that matches nothing gives none. Tem by number and
        // by string return the same object; unknown keys give null, and GetString gives an empty
        // string.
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
        Assert.Equal(string.Empty, Common.GetString("no such key"));
    }

    [Fact]
    public void LevelPassesGoldAndProgressSurviveAReload()
    {
        World.Fresh();
        UserData u = UserData.Single;
        int refreshes = 0;
        MsgHandle.Instance.Add(Define.Msg.REFRESH_GOLD, () => refreshes++);
        // The first pass of 1001 unlocks 1002. A second pass is not a first pass and unlocks
        // nothing more.
        u.PassLevel(1001);
        Assert.True(u.IsFirstPass(1001));
        Assert.Equal(1002, u.maxUnlockLevel);
        u.PassLevel(1001);
        Assert.False(u.IsFirstPass(1001));
        Assert.Equal(1002, u.maxUnlockLevel);
        // Adding 50 to the starting 100 raises REFRESH_GOLD once. A keepData reload then reads 150
        // gold, currLevel 1002 and maxUnlockLevel 1002.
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
        // sofa_01 is owned from the start, and cloth_04 is the first reward. Unlocking it equips
        // it at index 4 and moves the active reward on to reward 2's item.
        Assert.True(u.CheckIsOwn("sofa_01"));
        Assert.Equal("cloth_04", u.GetActiveItem().key);
        u.UnLock(ItemTemplate.Tem("cloth_04"));
        Assert.True(u.CheckIsOwn("cloth_04"));
        Assert.Equal(4, u.GetEquipDressIndex(UserData.DressType.cloth));
        Assert.Equal(RewardsTemplate.Tem(2).itemId, u.GetActiveItem().key);
        // Unlocking sofa_02 equips it and records sofa in unLockDress, which cloth never enters.
        u.UnLock(ItemTemplate.Tem("sofa_02"));
        Assert.Equal(2, u.GetEquipDressDic()["sofa"]);
        Assert.True(u.unLockDress.ContainsKey("sofa"));
        Assert.False(u.unLockDress.ContainsKey("cloth"));
    }

    [Fact]
    public void AMessageReachesOnlyHandlersOfItsArgumentTypes()
    {
        World.Fresh();
        var got = new List<string>();
        MsgHandle.Instance.Add<int>("M", i => got.Add("int " + i));
        MsgHandle.Instance.Add<int, bool>("M", (i, b) => got.Add("int,bool"));
        MsgHandle.Instance.Add<long>("M", l => got.Add("long"));
        // Handlers match on name and argument types: an int for M reaches only the single-int
        // handler, not the int,bool or long ones. N has no handlers, so it adds nothing.
        MsgHandle.Instance.Dispatcher("M", 3);
        MsgHandle.Instance.Dispatcher("N", 3);
        Assert.Equal(new[] { "int 3" }, got);
    }
}
