/*
 * Drives dress-up, decoration, side stories and release resource loading through World. It checks
 * saved data, what the scene shows and, where no screen changes, what the game printed to
 * World.Log. Items are clicked by key under one shared scroll content path, and stories by an
 * index suffix under the stories list. Story tests set level and branch progress on UserData
 * before calling Host.Start, so the game starts with that progress.
 */
using System.IO;
using MiniFramework;
using Spine.Unity;
using UnityEngine;
using Xunit;

/// <summary>Dress-up, decoration, side stories and the release resources, as the host runs them.</summary>
public class ShopTests
{
    const string Items = "UIRoot/DressUpView/DressNode/DressItemScrollView/Viewport/Content/";
    /// <summary>
    /// Followed by "#" and an index to reach one of the cloned story items.
    /// </summary>
    const string Stories = "UIRoot/StoriesView/Con/ScrollView/Viewport/Content/Item(Clone)";

    [Fact]
    public void TheShopBuysWithCoinsRefusesWhenShortAndTheGirlWearsTheChange()
    {
        World.StartToHome();
        World.Click("UIRoot/HomeView/DressButton");
        Assert.True(World.Active(Items + "cloth_01/Use"));
        // cloth_02 costs the whole starting 100 coins and is equipped at index 2, moving the Use
        // mark to it.
        World.Click(Items + "cloth_02");
        Assert.Equal(0, UserData.Single.gold);
        Assert.Equal(2, UserData.Single.GetEquipDressIndex(UserData.DressType.cloth));
        Assert.True(World.Active(Items + "cloth_02/Use"));
        var skeleton = GameObject.Find("Girl").GetComponent<SkeletonAnimation>().skeleton;
        // Follows slot, region attachment, atlas region and page, to check that the worn atlas
        // page is cloth_02.
        Assert.Equal("cloth_02", ((Spine.AtlasRegion)((Spine.RegionAttachment)skeleton.FindSlot("cloth").Attachment).RendererObject).page.name);

        World.Click(Items + "cloth_03");
        // With 0 coins, cloth_03 opens CoinNotEnoughView. Its get button gives 200 coins after
        // three seconds but does not buy the item.
        Assert.True(World.Active("UIRoot/CoinNotEnoughView"));
        World.Click("UIRoot/CoinNotEnoughView/Node/TipNode/GetButton/BG");
        World.Wait(3);
        Assert.Equal(200, UserData.Single.gold);
        Assert.False(UserData.Single.CheckIsOwn("cloth_03"));

        World.Click(Items + "cloth_04");
        World.Wait(1);
        Assert.True(UserData.Single.CheckIsOwn("cloth_04"));
        World.Click("UIRoot/DressUpView/DressNode/Close");
        World.WaitFor(() => World.Active("UIRoot/HomeView"), 2);
        Assert.Null(UIManager.GetWindow<DressUpView>());
    }

    [Fact]
    public void DecoratingChangesTheRoomWithItsEffectOnceAndSavesOnLeaving()
    {
        World.StartToHome();
        // Buying curtain_02 from 500 coins owns it and spawns the da effect, but does not add
        // curtain to unLockDress.
        UserData.Single.gold = 500;
        World.Click("UIRoot/HomeView/DecorationButton");
        World.Click(Items + "curtain_02");
        Assert.True(UserData.Single.CheckIsOwn("curtain_02"));
        Assert.NotNull(GameObject.Find("da(Clone)"));
        Assert.False(UserData.Single.unLockDress.ContainsKey("curtain"));
        Material curtain = GameObject.Find("Room/curtain").GetComponent<SpriteRenderer>().material;
        // The room's curtain material must now target the curtain_02 texture.
        Assert.Equal("curtain_02", curtain.GetTexture("_TargetTex").name);
        World.Click("UIRoot/DressUpView/DressNode/Close");
        World.WaitFor(() => World.Active("UIRoot/HomeView"), 2);
        // A keepData reload reads curtain index 2, so leaving the window saved the choice.
        World.Fresh(keepData: true);
        Assert.Equal(2, UserData.Single.GetEquipDressIndex(UserData.DressType.curtain));
    }

    [Fact]
    public void ThePurchaseStoryStaysLockedUnpaidAndAVideoStoryUnlocksLevelByLevelFillingTheChest()
    {
        World.Fresh();
        for (int l = 1001; l <= 1004; l++) UserData.Single.PassLevel(l);
        Host.Start();
        World.WaitFor(() => UIManager.GetWindow<HomeView>() != null, 10);
        World.Click("UIRoot/HomeView/Plot");
        World.WaitFor(() => World.Active("UIRoot/StoriesView"), 3);
        Transform view = null;
        ResourceManager.LoadResources<Transform>("StoriesView", t => view = t);
        World.WaitFor(() => view != null, 3);
        World.Click(Stories + "#1");
        World.Wait(1);
        // Story #1 goes through the store: the log shows BuyPre's purchase as unpaid, the story
        // stays locked, the view stays open and no Map is created.
        Assert.Contains("store: purchase " + StoreTemplate.Tem("BuyPre").IapId + " unpaid", World.Log.ToString());
        Assert.True(World.Active(Stories + "#1/Lock"));
        Assert.True(World.Active("UIRoot/StoriesView"));
        Assert.Null(Map.Ins);

        World.Click(Stories + "#0");
        // Map.Ins is still null right after the click; room 2001 loads within three seconds.
        Assert.Null(Map.Ins);
        World.WaitFor(() => Map.currRoomId == 2001 && World.Active("UIRoot/MainView"), 3);
        // For 2001, PlayRight takes n = 12, giving picks 1 - (13 % 2) = 0, then 1, then 0.
        World.PlayRight(2001);
        World.WaitFor(() => World.Active("UIRoot/ResultBView"), 20);
        // Winning fills the chest to 1/3 and moves the branch on to 2002. 2002 is unlocked only
        // when Continue loads it.
        Assert.Equal("1/3", World.Text("UIRoot/ResultBView/Box/Tex"));
        Assert.Equal(2002, UserData.Single.GetBranchCurrLevel(UserData.currBranchTemplete));
        Assert.False(UserData.Single.CheckBranchLevelUnlokck(UserData.currBranchTemplete, 2002));
        World.WaitFor(() => World.Active("UIRoot/ResultBView/btns/Continue"), 4);
        World.Click("UIRoot/ResultBView/btns/Continue");
        World.WaitFor(() => Map.currRoomId == 2002 && World.Active("UIRoot/MainView"), 3);
        Assert.True(UserData.Single.CheckBranchLevelUnlokck(UserData.currBranchTemplete, 2002));
    }

    [Fact]
    public void AStorysLastLevelOpensTheGiftAndResetsTheStory()
    {
        World.Fresh();
        for (int l = 1001; l <= 1004; l++) UserData.Single.PassLevel(l);
        StoriesItems.StoriesItem story = Conf.storiesItems.list[0];
        // Every level of story 0 is unlocked and the one before its last is passed, so opening the
        // story starts at its end.
        for (int l = story.begin; l <= story.end; l++) UserData.Single.UnlockBranch(story, l);
        UserData.Single.PassBranch(story, story.end - 1);
        Host.Start();
        World.WaitFor(() => UIManager.GetWindow<HomeView>() != null, 10);
        World.Click("UIRoot/HomeView/Plot");
        World.WaitFor(() => World.Active("UIRoot/StoriesView"), 3);
        World.Click(Stories + "#0");
        World.WaitFor(() => Map.currRoomId == story.end && World.Active("UIRoot/MainView"), 3);
        World.PlayRight(story.end);
        World.WaitFor(() => World.Active("UIRoot/ResultBView/gift"), 25);
        // Finishing the last level owns the story's gift, resets the branch to its first level and
        // marks it as passed for the first time.
        Assert.True(UserData.Single.CheckIsOwn(story.gift));
        Assert.Equal(story.begin, UserData.Single.GetBranchCurrLevel(story));
        Assert.True(UserData.Single.IsFristPassBranch(story));
        World.WaitFor(() => World.Active("UIRoot/ResultBView/btns/Finish"), 4);
        World.Click("UIRoot/ResultBView/btns/Finish");
        World.WaitFor(() => World.Active("UIRoot/StoriesView"), 3);
    }

    [Fact]
    public void AfterATipLevelTheResultOffersAStoryWhoseCancelGoesOn()
    {
        World.StartToHome();
        World.WinFromHome(1010);
        // After 1010, Continue opens BranchTipView; cancel goes on to 1011.
        World.Click("UIRoot/ResultBView/btns/Continue");
        World.WaitFor(() => World.Active("UIRoot/BranchTipView"), 2);
        World.Click("UIRoot/BranchTipView/btns/cancel");
        World.WaitFor(() => Map.currRoomId == 1011 && World.Active("UIRoot/MainView"), 3);

        int cancels = 0;
        // The callback runs once when cancel is tapped.
        BranchShowView.Create(Conf.storiesItems.list[0], () => cancels++);
        World.Click("UIRoot/BranchTipView/btns/cancel");
        Assert.Equal(1, cancels);
        BranchTipView.Create(2001);
        // After sure, cancel must leave no tip view active.
        World.Click("UIRoot/BranchTipView/btns/sure");
        World.Click("UIRoot/BranchTipView/btns/cancel");
        Assert.False(World.Active("UIRoot/BranchTipView"));
    }

    [Fact]
    public void AStoryLevelsFirstPassOpensTheStoryBonus()
    {
        World.StartToHome();
        World.WinFromHome(1005);
        World.Click("UIRoot/ResultBView/btns/Continue");
        // On the first pass of 1005, Continue opens SingleOverView, and sure leads to DressScene
        // within three seconds.
        Assert.True(World.Active("UIRoot/SingleOverView"));
        World.Click("UIRoot/SingleOverView/sure");
        World.Wait(3);
        Assert.Equal("DressScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AReleaseResourceIsFetchedOnceAndThenReadFromDisk()
    {
        World.Fresh();
        Host.Start();
        string failed = null;
        TextAsset got = null;
        // Both wait for the version list; the missing one fails and the next still loads.
        ResourcesLoad.LoadResAsync<TextAsset>("missing", null, true, null, e => failed = e);
        ResourcesLoad.LoadResAsync<TextAsset>("sample", r => got = r);
        World.WaitFor(() => got != null, 3);
        // The missing resource reports an error while sample still arrives and is written under
        // API.DataPath/resources.
        Assert.NotNull(failed);
        Assert.True(File.Exists(API.DataPath + "/resources/sample"));
        got = null;
        // Counts the download marker in the log, so the second load can be shown to add no
        // download.
        int downloads = World.Log.ToString().Split("开始下载").Length;
        ResourcesLoad.LoadResAsync<TextAsset>("sample", r => got = r);
        // No frames run before this assert, so the copy on disk must be delivered within the call
        // itself.
        Assert.NotNull(got);
        Assert.Equal(downloads, World.Log.ToString().Split("开始下载").Length);

        // After the file on disk is overwritten, the next load must still deliver within three
        // seconds.
        File.WriteAllText(API.DataPath + "/resources/sample", "changed");
        got = null;
        ResourcesLoad.LoadResAsync<TextAsset>("sample", r => got = r);
        World.WaitFor(() => got != null, 3);
    }
}
