/*
 * Plays levels end to end through World: each test resets the game, reaches home, taps the level
 * start, and then waits frame by frame on paths under UIRoot, on the player's saved data and on
 * static game state. Choices go through World.Pick, which waits until UserData.Single.ChooseId
 * equals the choice index and the option button is active before clicking it, so picks must come
 * in choice order. Tests that change culture or environment variables put them back in finally
 * blocks, because the tests run one after another and share the process.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MiniFramework;
using UnityEngine;
using Xunit;

/// <summary>Playing a level, its choices and its result screens, through the game as the host runs it.</summary>
public class LevelTests
{
    /// <summary>
    /// Resets the world and waits for home, then taps its click area. The level counts as started
    /// once a MainView window exists, allowing three game seconds (90 frames).
    /// </summary>
    static void StartLevel()
    {
        World.StartToHome();
        World.Click("UIRoot/HomeView/ClickArea");
        World.WaitFor(() => UIManager.GetWindow<MainView>() != null, 3);
    }

    /// <summary>
    /// Level 1001 with the right picks, which World.PlayRight also gives as 0, 1, 0. The first pass
    /// unlocks 1002. Gold reads 150 after the result settles, and Double brings it to 200.
    /// </summary>
    [Fact]
    public void ARightPickAtEachChoicePlaysTheLevelToItsResultAndContinueGoesOn()
    {
        StartLevel();
        Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The girl's start position is taken before any frames run, so the wait below needs her to
        // have moved, and not just TalkView to show, before the first pick.
        Transform girl = GameObject.Find("Map/SceneRoot/Stage1001(Clone)/girl").transform;
        Vector3 start = girl.localPosition;
        World.WaitFor(() => World.Active("UIRoot/TalkView") && girl.localPosition != start, 5);
        World.Pick(0, 0);
        // Checks that the first pick registered before the next two are queued; each Pick then
        // waits for its own choice id.
        World.WaitFor(() => World.Text("UIRoot/MainView/pro/Step") == "1/3", 3);
        World.Pick(1, 1);
        World.Pick(2, 0);
        World.WaitFor(() => World.Active("UIRoot/ResultBView"), 20);
        Assert.Equal(1002, UserData.Single.maxUnlockLevel);
        // Gold is read only after three seconds (90 frames) so the reward has time to land; the
        // check repeats after Double.
        World.Wait(3);
        Assert.Equal(150, UserData.Single.gold);

        World.Click("UIRoot/ResultBView/btns/Double");
        World.Wait(3);
        Assert.Equal(200, UserData.Single.gold);
        World.Click("UIRoot/ResultBView/btns/Continue");
        // Continue must load room 1002 with its MainView, where the Skip button is shown.
        World.WaitFor(() => Map.currRoomId == 1002 && World.Active("UIRoot/MainView"), 3);
        Assert.True(World.Active("UIRoot/MainView/Skip"));
    }

    /// <summary>
    /// Builds a role by hand. The object stays inactive while SpriteRenderer, Animator and
    /// EventAction are added and the sprite list is set, and is only then activated, so anything
    /// that runs on activation sees them. Role is not added here; the test reads it back from the
    /// object after activation.
    /// </summary>
    [Fact]
    public void AReviveShowsTheRolesImageAtTheMarkAndItsSpeedReadsAlikeInEveryCulture()
    {
        StartLevel();
        GameObject go = new GameObject("girl");
        go.SetActive(false);
        SpriteRenderer image = go.AddComponent<SpriteRenderer>();
        Animator ani = go.AddComponent<Animator>();
        EventAction ea = go.AddComponent<EventAction>();
        var sprites = new List<Sprite> { Resources.Load<Sprite>("decorations/wall/wall_01"), Resources.Load<Sprite>("decorations/wall/wall_02") };
        ea.imgList = sprites;
        ea.isImgLoop = true;
        go.SetActive(true);
        Role role = go.GetComponent<Role>();
        ea.PlayAction();
        ani.Play(ActionMap.Ins.stateNameDic["girl"].states[0]);
        // The mark is taken between the two PlayAction calls. After ResetToMark, the renderer must
        // hold the second sprite of the list, the same object by reference.
        role.Mark();
        ea.PlayAction();
        role.ResetToMark();
        Assert.Same(sprites[1], image.sprite);

        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture uses a comma as its decimal separator, so a culture-sensitive parse of
        // "1.5" would not give 1.5. At speed 1.5, 0.8 s (24 frames) should move about 1.2, which
        // falls inside the accepted range of 1 to 1.3.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            RoleAction walk = new RoleAction();
            walk.s = "1.5";
            walk.d = 1;
            role.PlayAction(walk);
            World.Wait(0.8f);
            Assert.InRange(go.transform.localPosition.x, 1f, 1.3f);
        }
        finally
        {
            // Restored even when an assert fails, so later tests do not run under de-DE.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void TheThirdOptionIsPickedOnlyOnceItsVideoIsWatched()
    {
        StartLevel();
        // RewardOutcome sets what the rewarded video reports. With Failed, picking option 2 at
        // choice 0 must record nothing and leave the step at 0/3.
        AdsManager.RewardOutcome = AdsManager.ERewardOutcome.Failed;
        World.Pick(0, 2);
        World.Wait(1);
        Assert.False(UserData.Single.CheckThirdOption(1001, 0));
        Assert.Equal("0/3", World.Text("UIRoot/MainView/pro/Step"));

        AdsManager.RewardOutcome = AdsManager.ERewardOutcome.Watched;
        // Clicked directly because choice 0 is still open and its third option is still shown
        // after the failed video.
        World.Click("UIRoot/MainView/Actions/actionItem2");
        World.WaitFor(() => World.Text("UIRoot/MainView/pro/Step") == "1/3", 5);
        Assert.True(UserData.Single.CheckThirdOption(1001, 0));
    }

    /// <summary>
    /// A wrong pick at choice 0 sends SELECT_ERROR once and shows GameOverView. That view closes
    /// without a RelifeView, and the level restarts from choice 0.
    /// </summary>
    [Fact]
    public void AnEarlyWrongPickRestartsTheLevelAndALateOneOffersARevive()
    {
        StartLevel();
        int errors = 0;
        // Registered after StartLevel, so the count covers only the pick below.
        MsgHandle.Instance.Add(Define.Msg.SELECT_ERROR, () => errors++);
        World.Pick(0, 1);
        World.WaitFor(() => World.Active("UIRoot/GameOverView"), 5);
        Assert.Equal(1, errors);
        World.WaitFor(() => !World.Active("UIRoot/GameOverView"), 3);
        Assert.Null(UIManager.GetWindow<RelifeView>());

        World.Pick(0, 0);
        World.Pick(1, 1);
        Transform man = GameObject.Find("Map/SceneRoot/Stage1001(Clone)/man").transform;
        // Waits for choice 2 with its options shown. The man's position at that moment is where
        // the revive must put him back.
        World.WaitFor(() => UserData.Single.ChooseId == 2 && World.Active("UIRoot/MainView/Actions/actionItem1"), 20);
        Vector3 marked = man.localPosition;
        // Option 1 is the wrong one at choice 2 (the right one is 0). Coming this late, it leads
        // to RelifeView instead of a restart.
        World.Click("UIRoot/MainView/Actions/actionItem1");
        World.WaitFor(() => World.Active("UIRoot/RelifeView"), 4);
        World.Click("UIRoot/RelifeView/Video");
        // After the video revive, choice 2 is offered again. The man is back at the marked
        // position and the step still reads 2/3.
        World.WaitFor(() => World.Active("UIRoot/MainView/Actions/actionItem1") && !World.Active("UIRoot/RelifeView"), 5);
        Assert.Equal(marked, man.localPosition);
        Assert.Equal(2, UserData.Single.ChooseId);
        Assert.Equal("2/3", World.Text("UIRoot/MainView/pro/Step"));
    }

    [Fact]
    public void DoubleShowsForAPassedChoiceAndAWrongPickOrHomeSetsTheSpeedBack()
    {
        World.StartToHome();
        // With choice 2 of 1001 marked passed, MainView offers Double, which sets Time.timeScale
        // to 2.
        UserData.Single.PassChoose(1001, 2);
        // Two rounds: the first leaves through Home, which must set the speed back to 1. The
        // second stays in the level so that a wrong pick can be checked.
        for (int i = 0; i < 2; i++)
        {
            World.Click("UIRoot/HomeView/ClickArea");
            // Also waits for ActionMap.isPlay, so Double is tapped only once the story is running.
            World.WaitFor(() => World.Active("UIRoot/MainView/Double") && ActionMap.isPlay, 3);
            World.Click("UIRoot/MainView/Double");
            Assert.Equal(2f, Time.timeScale);
            if (i == 0)
            {
                World.Click("UIRoot/MainView/Home");
                World.WaitFor(() => UIManager.GetWindow<HomeView>() != null, 3);
                Assert.Equal(1f, Time.timeScale);
                // Home leaves isPlay set: cleared, the wait above sees the next story start.
                ActionMap.isPlay = false;
            }
        }
        // Option 1 is wrong at choice 0. The game over it causes must also set the speed back to
        // 1.
        World.Pick(0, 1);
        World.WaitFor(() => World.Active("UIRoot/GameOverView"), 5);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EveryThirdLevelsFirstPassOpensTheOutfitWindowWhoseVideoGivesTheOutfit()
    {
        World.StartToHome();
        // On the first pass of 1003, ChangeSkinView opens before Continue is shown; WinFromHome
        // stops at whichever of the two appears first.
        World.WinFromHome(1003);
        Assert.True(World.Active("UIRoot/ChangeSkinView"));
        Assert.False(World.Active("UIRoot/ResultBView/btns/Continue"));
        // Change closes the window and adds cloth_04 to the owned items. Only then does Continue
        // appear.
        World.Click("UIRoot/ChangeSkinView/btns/Change");
        World.WaitFor(() => UIManager.GetWindow<ChangeSkinView>() == null, 3);
        Assert.True(UserData.Single.CheckIsOwn("cloth_04"));
        World.WaitFor(() => World.Active("UIRoot/ResultBView/btns/Continue"), 4);
    }

    [Fact]
    public void TheResultScreenFollowsTheAbGroup()
    {
        try
        {
            for (int group = 0; group < 4; group++)
            {
                Environment.SetEnvironmentVariable("GAME_ABGROUP", group.ToString());
                // Group 0 to 3 picks the letter at that index of "BCDE"; for example, group 2
                // gives ResultDView.
                string result = "Result" + "BCDE"[group] + "View";
                World.StartToHome();
                World.WinFromHome(1001, result);
                World.Click("UIRoot/" + result + "/btns/Double");
                World.Wait(1.5f);
                // Double is tapped twice, yet gold must read 200, the same as after the single tap
                // in the first test.
                World.Click("UIRoot/" + result + "/btns/Double");
                World.Wait(2.5f);
                Assert.Equal(200, UserData.Single.gold);
                World.Click("UIRoot/" + result + "/btns/Continue");
                World.WaitFor(() => Map.currRoomId == 1002 && World.Active("UIRoot/MainView"), 3);
            }
        }
        finally
        {
            // Cleared so later tests get the default result screen.
            Environment.SetEnvironmentVariable("GAME_ABGROUP", null);
        }
    }

    [Fact]
    public void ALevelPastTheBuiltInOnesDownloadsOrSaysWhyNot()
    {
        World.StartToHome();
        UserData.Single.currLevel = 1006;
        // Level 1006 needs a download. Offline, the tap shows MessageBox with string 10013.
        // Online, ResLoadView shows at once and is gone once room 1006 loads.
        Application.internetReachability = NetworkReachability.NotReachable;
        World.Click("UIRoot/HomeView/ClickArea");
        Assert.Equal(Common.GetString("10013"), World.Text("UIRoot/MessageBox/Text"));

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        World.Click("UIRoot/HomeView/ClickArea");
        Assert.True(World.Active("UIRoot/ResLoadView"));
        World.WaitFor(() => Map.currRoomId == 1006 && World.Active("UIRoot/MainView"), 5);
        Assert.Null(UIManager.GetWindow<ResLoadView>());
    }

    [Fact]
    public void AFailedDownloadAndATooOldAppSayWhy()
    {
        // A failing bundle download shows MessageBox with string 10040.
        Environment.SetEnvironmentVariable("GAMESERVER_FAIL_BUNDLES", "1");
        try
        {
            World.StartToHome();
            UserData.Single.currLevel = 1007;
            World.Click("UIRoot/HomeView/ClickArea");
            World.WaitFor(() => World.Active("UIRoot/MessageBox"), 5);
            Assert.Equal(Common.GetString("10040"), World.Text("UIRoot/MessageBox/Text"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAMESERVER_FAIL_BUNDLES", null);
        }
        Environment.SetEnvironmentVariable("GAMESERVER_MIN_APP_VERSION", "1.10.0");
        try
        {
            World.StartToHome();
            // Set after StartToHome, because its Fresh puts the engine assembly's statics back to
            // their first values. Version 2.0.0 meets a minimum of 1.10.0, so 1007 loads.
            Application.version = "2.0.0";
            UserData.Single.currLevel = 1007;
            World.Click("UIRoot/HomeView/ClickArea");
            World.WaitFor(() => Map.currRoomId == 1007 && World.Active("UIRoot/MainView"), 5);

            // A minimum of 9.9.9 is above the app version, so DialogBox shows string 10039
            // instead.
            Environment.SetEnvironmentVariable("GAMESERVER_MIN_APP_VERSION", "9.9.9");
            World.StartToHome();
            UserData.Single.currLevel = 1007;
            World.Click("UIRoot/HomeView/ClickArea");
            Assert.Equal(Common.GetString("10039"), World.Text("UIRoot/DialogBox/Text"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAMESERVER_MIN_APP_VERSION", null);
        }
    }

    [Fact]
    public void ACoinReviveCostsItsPriceAndNoThanksRestartsTheLevel()
    {
        StartLevel();
        World.Pick(0, 0);
        World.Pick(1, 1);
        // Option 1 is wrong at choice 2, so RelifeView offers a coin revive.
        World.Pick(2, 1);
        World.WaitFor(() => World.Active("UIRoot/RelifeView/Gold"), 5);
        World.Click("UIRoot/RelifeView/Gold");
        // Gold starts at 100 here, so one coin revive leaves 100 minus Relive_cost.
        Assert.Equal(100 - Define.Relive_cost, UserData.Single.gold);
        World.Pick(2, 1);
        World.WaitFor(() => World.Active("UIRoot/RelifeView"), 5);
        // A second wrong pick at the same level shows RelifeView without the Gold button. Thanks
        // appears later, and it closes the view.
        Assert.False(World.Active("UIRoot/RelifeView/Gold"));
        World.WaitFor(() => World.Active("UIRoot/RelifeView/Thanks"), 4);
        World.Click("UIRoot/RelifeView/Thanks");
        Assert.Null(UIManager.GetWindow<RelifeView>());
        // Choice 0 being offered again shows that Thanks restarted the level.
        World.Pick(0, 0);
    }

    [Fact]
    public void ResetReplaysTheLevelAndHomeGoesHome()
    {
        World.StartToHome();
        World.WinFromHome(1001);
        // Reset keeps currLevel at 1001 and hides the result screen. Replaying 1001 is then no
        // longer a first pass.
        World.Click("UIRoot/ResultBView/btns/Reset");
        Assert.Equal(1001, UserData.Single.currLevel);
        Assert.False(World.Active("UIRoot/ResultBView"));
        World.PlayRight(1001);
        World.WaitFor(() => World.Active("UIRoot/ResultBView/Home"), 25);
        Assert.False(UserData.Single.IsFirstPass(1001));
        World.Click("UIRoot/ResultBView/Home");
        World.WaitFor(() => World.Active("UIRoot/HomeView"), 3);
        // The home label names the level after 1001.
        Assert.Equal("Level 2", World.Text("UIRoot/HomeView/LevelTex"));
    }
}
