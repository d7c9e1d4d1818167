/*
 * xUnit tests that run the game as the host does and check start-up and the home screen: the
 * loading bar and remote-config wait, settings toggles and links, the no-ads purchase, the back
 * key, share and rank, the level picker, sign-in rewards, the guide, offline play and a forced
 * update dialog. Environment variables, starting gold or network reachability are set before
 * Host.Start to pick a path. Results are read from scene paths, window lookups, user data and the
 * World log.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using MiniFramework;
using UnityEngine;
using Xunit;

/// <summary>The start and the home screen's features, through the game as the host runs it.</summary>
public class HomeTests
{
    [Fact]
    public void StartFillsTheLoadingBarThenShowsHomeOnceTheRemoteConfigIsReadyAndAnEuConsentTipThatClosesItself()
    {
        // Both variables are cleared in the finally block, so no other test starts with them set.
        Environment.SetEnvironmentVariable("GAME_EU", "1");
        Environment.SetEnvironmentVariable("GAME_CONFIG_SECONDS", "5");
        try
        {
            World.Fresh();
            Host.Start();
            UnityEngine.UI.Image bar = GameObject.Find("UIRoot/LoadView/Progress").GetComponent<UnityEngine.UI.Image>();
            // With the config ready after 5 seconds, the bar is between 0.2 and 0.5 at 1 second,
            // home is still missing at 4 seconds, and it must appear by 6.
            World.Wait(1);
            Assert.InRange(bar.fillAmount, 0.2f, 0.5f);
            World.Wait(3);
            Assert.Null(UIManager.GetWindow<HomeView>());
            World.WaitFor(() => UIManager.GetWindow<HomeView>() != null, 2);
            Assert.True(bar.fillAmount > 0.9f);
            Assert.Equal("DressScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal("Level 1", World.Text("UIRoot/HomeView/LevelTex"));
            Assert.Equal("100", World.Text("UIRoot/GoldView(Clone)/con/Text"));
            // The consent tip shows over home and is gone 7 seconds later without a click.
            Assert.True(World.Active("UIRoot/GDPRView"));
            World.Wait(7);
            Assert.False(World.Active("UIRoot/GDPRView"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_EU", null);
            Environment.SetEnvironmentVariable("GAME_CONFIG_SECONDS", null);
        }
    }

    [Fact]
    public void SettingsToggleSaveInvertedAndLinksOpenTheirAddress()
    {
        World.StartToHome();
        World.Click("UIRoot/HomeView/LeftUp/Setting");
        Assert.True(World.Active("UIRoot/HomeView/SettingCon"));
        // Each settings click turns its option from on to off, read back through Voice and
        // UserData.
        World.Click("UIRoot/HomeView/SettingCon/Up/Voice");
        Assert.False(Voice.GetVoice());
        World.Click("UIRoot/HomeView/SettingCon/Up/Snake");
        Assert.False(UserData.Single.isShake);
        World.Click("UIRoot/HomeView/SettingCon/Url/Privacy");
        Assert.Contains(Define.Url["Privacy"], World.Log.ToString());
        World.Click("UIRoot/HomeView/SettingCon/Close");
        Assert.False(World.Active("UIRoot/HomeView/SettingCon"));
    }

    [Fact]
    public void RemoveAdsAsksTheStoreAndOnlyAPaidAnswerHidesTheButtons()
    {
        World.StartToHome();
        // Before the store reports a purchase, neither NoAds nor Restore changes anything. Once
        // SetPaid marks the item's purchase id as paid, one click hides both buttons and sets
        // isNoADS.
        World.Click("UIRoot/HomeView/NoAds");
        World.Click("UIRoot/HomeView/LeftUp/Setting");
        World.Click("UIRoot/HomeView/SettingCon/Up/Restore");
        Assert.True(World.Active("UIRoot/HomeView/NoAds"));
        Assert.False(UserData.Single.isNoADS);

        IapStore.SetPaid(StoreTemplate.Tem("NoAds").IapId);
        World.Click("UIRoot/HomeView/NoAds");
        Assert.False(World.Active("UIRoot/HomeView/NoAds"));
        Assert.False(World.Active("UIRoot/HomeView/SettingCon/Up/Restore"));
        Assert.True(UserData.Single.isNoADS);
    }

    [Fact]
    public void TheBackKeyAtHomeGoesToTheNativeBridgeInItsFrameOnly()
    {
        World.StartToHome();
        Host.Run("key Escape");
        // Exactly one native action 16 line must be logged for the key, still one after 0.2
        // seconds, so the key is acted on in a single frame; home stays open.
        Assert.Single(Regex.Matches(World.Log.ToString(), "native: action 16"));
        World.Wait(0.2f);
        Assert.Single(Regex.Matches(World.Log.ToString(), "native: action 16"));
        Assert.NotNull(UIManager.GetWindow<HomeView>());
    }

    [Fact]
    public void ShareWritesTheIconOnceAndRankOpensTheLeaderboard()
    {
        World.StartToHome();
        World.Click("UIRoot/HomeView/LeftUp/Share");
        Assert.True(File.Exists(Common.GetShareIconPath()));
        Assert.Contains(Common.GetString("10025"), World.Log.ToString());
        // Overwriting the icon with one byte shows that a second share leaves an existing file as
        // it is.
        File.WriteAllBytes(Common.GetShareIconPath(), new byte[] { 1 });
        World.Click("UIRoot/HomeView/LeftUp/Share");
        Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(Common.GetShareIconPath()));
        World.Click("UIRoot/HomeView/LeftUp/Rank");
        Assert.Contains("ShowLeaderboardUI", World.Log.ToString());
    }

    [Fact]
    public void TheLevelPickerPlaysPassedLevelsRefusesLockedOnesAndReopensKept()
    {
        World.StartToHome();
        UserData.Single.PassLevel(1001);
        World.Click("UIRoot/HomeView/Level");
        LevelView first = UIManager.GetWindow<LevelView>();
        // With only 1001 passed, 1001's name reads 1 and 1003's name is hidden; clicking 1003
        // shows message 10016 instead of playing.
        Assert.Equal("1", World.Text("UIRoot/LevelView/Con/ScrollView/Viewport/Content/1001/Name"));
        Assert.False(World.Active("UIRoot/LevelView/Con/ScrollView/Viewport/Content/1003/Name"));
        World.Click("UIRoot/LevelView/Con/ScrollView/Viewport/Content/1003");
        Assert.Equal(Common.GetString("10016"), World.Text("UIRoot/MessageBox/Text"));
        World.Click("UIRoot/LevelView/Con/CloseBtn");
        Assert.False(World.Active("UIRoot/LevelView"));

        UserData.Single.PassLevel(1002);
        World.Click("UIRoot/HomeView/Level");
        // After 1002 is passed, the picker is the same LevelView instance, now showing 1003, and
        // clicking 1002 loads GameScene with room 1002.
        Assert.Same(first, UIManager.GetWindow<LevelView>());
        Assert.True(World.Active("UIRoot/LevelView/Con/ScrollView/Viewport/Content/1003/Name"));
        World.Click("UIRoot/LevelView/Con/ScrollView/Viewport/Content/1002");
        World.WaitFor(() => UIManager.GetWindow<MainView>() != null, 3);
        Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(1002, Map.currRoomId);
    }

    [Fact]
    public void SigninPaysTheDayAndTheNextDayEarlyByVideo()
    {
        World.StartToHome();
        Assert.True(World.Active("UIRoot/SigninView"));
        // Gold starts at 100. Award adds 50 (150) and ends today's sign-in, so SigninIndex gives
        // -1. NextAward adds 100 (250) and closes the view, and AddGold 50 then gives 300.
        World.Click("UIRoot/SigninView/btns/Award");
        World.Wait(2);
        Assert.Equal(150, UserData.Single.gold);
        Assert.Equal(-1, UserData.Single.SigninIndex());
        World.Click("UIRoot/SigninView/btns/NextAward");
        World.Wait(3);
        Assert.Equal(250, UserData.Single.gold);
        Assert.False(World.Active("UIRoot/SigninView"));
        GoldView.AddGold(50);
        World.Wait(2);
        Assert.Equal(300, UserData.Single.gold);
    }

    [Fact]
    public void DoubleAwardPaysTwiceByVideoAndThanksCloses()
    {
        World.StartToHome();
        // DoubleAward pays 100, twice Award's 50 (100 to 200), and leaves the next day's award
        // showing; Thanks then closes the view.
        World.Click("UIRoot/SigninView/btns/DoubleAward");
        World.Wait(3);
        Assert.Equal(200, UserData.Single.gold);
        Assert.True(World.Active("UIRoot/SigninView/con/Day2/Award"));
        World.Click("UIRoot/SigninView/btns/Thanks");
        Assert.Null(UIManager.GetWindow<SigninView>());
    }

    [Fact]
    public void TheGuideShowsWithEnoughGoldAndDecoratingEndsIt()
    {
        World.Fresh();
        // With 200 gold at start the guide shows. Opening the level picker hides the guide's image
        // and closing it brings the image back, checked twice, and the decoration button ends the
        // guide.
        UserData.Single.gold = 200;
        Host.Start();
        World.WaitFor(() => UIManager.GetWindow<HomeView>() != null, 10);
        Assert.True(World.Active("UIRoot/GuidView"));
        World.Wait(0.1f);
        for (int i = 0; i < 2; i++)
        {
            World.Click("UIRoot/HomeView/Level");
            Assert.False(World.Active("UIRoot/GuidView/Image"));
            World.Click("UIRoot/LevelView/Con/CloseBtn");
            Assert.True(World.Active("UIRoot/GuidView/Image"));
        }
        World.Click("UIRoot/HomeView/DecorationButton");
        Assert.False(UserData.Single.GuideActive);
        Assert.False(World.Active("UIRoot/GuidView"));
    }

    [Fact]
    public void WithoutNetworkTheBuiltInLevelsPlayAndTheServerIsAskedWhenItIsBack()
    {
        World.Fresh();
        // Offline, only the built-in levels count (maxLevelCnt 5). After a win, once reachability
        // returns, the server's answer must raise it to 12 within 5 seconds.
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Start();
        World.WaitFor(() => UIManager.GetWindow<HomeView>() != null, 10);
        Assert.Equal(5, UserData.Single.maxLevelCnt);
        World.WinFromHome(1001);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        World.WaitFor(() => UserData.Single.maxLevelCnt == 12, 5);
    }

    [Fact]
    public void AForcedUpdateDialogStaysOverHomeWithoutCancelUntilOkOpensTheDownload()
    {
        Environment.SetEnvironmentVariable("GAMESERVER_VERSION_TYPE", "1");
        Environment.SetEnvironmentVariable("GAMESERVER_VERSION_FORCED", "1");
        try
        {
            World.Fresh();
            Host.Start();
            World.WaitFor(() => World.Active("UIRoot/DialogBox"), 2);
            Assert.Equal(Common.GetString("10039"), World.Text("UIRoot/DialogBox/Text"));
            Assert.False(World.Active("UIRoot/DialogBox/cancel"));
            World.WaitFor(() => UIManager.GetWindow<HomeView>() != null, 10);
            World.Wait(1);
            Transform dialog = GameObject.Find("UIRoot/DialogBox").transform;
            // Once home has opened, the dialog must still be the last child of its parent, so it
            // is drawn above home.
            Assert.Equal(dialog, dialog.parent.GetChild(dialog.parent.childCount - 1));
            World.Click("UIRoot/DialogBox/sure");
            // OK logs the download address, and the dialog is gone within a second.
            Assert.Contains(WebApi.GetDownAppURL(), World.Log.ToString());
            World.Wait(1);
            Assert.Null(GameObject.Find("UIRoot/DialogBox"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAMESERVER_VERSION_TYPE", null);
            Environment.SetEnvironmentVariable("GAMESERVER_VERSION_FORCED", null);
        }
    }
}
