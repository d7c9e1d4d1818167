using MiniFramework;
using UnityEngine;
using UnityEngine.Events;

public static class API
{
    public enum Scene
    {
        DRESSSCENE,
        GAMESCENE,
    }

    /// <summary>
    /// Cross-promo slots named by the result, outfit and sign-in screens.
    /// </summary>
    public enum InfoType
    {
        Cross,
        FeedList,
        Mrec,
        level_finish,
        enter_stage_win_menu,
    }

    /// <summary>
    /// Base of the release resources; ResourcesLoad appends "/resources/...".
    /// </summary>
    public static string DataPath { get { return Application.persistentDataPath; } }

    /// <summary>
    /// The room on play, for analytics.
    /// </summary>
    public static int DdnaLevelId { get { return Map.currRoomId; } }

    /// <summary>
    /// An unanswered DialogBox is carried over to the next scene's UI root, on top.
    /// </summary>
    public static void LoadSceneAnysc(Scene scene, UnityAction action)
    {
        DialogBox.Keep(true);
        Persistence.LoadScene(scene, () =>
        {
            if (action != null)
            {
                action();
            }
            DialogBox.Keep(false);
        });
    }

    /// <summary>
    /// Leaves loading for home.
    /// </summary>
    public static void StartGame()
    {
        UIManager.CloseWindow<LoadView>();
        LoadSceneAnysc(Scene.DRESSSCENE, LoadDress);
    }

    /// <summary>
    /// Home in the dress scene at normal speed: gold, the consent tip when due and the day's sign-in
    /// when due.
    /// </summary>
    public static void LoadDress()
    {
        Time.timeScale = 1f;
        SetUiRoot();
        UIManager.CloseAllWindows();
        UIManager.OpenWindow<HomeView>();
        GoldView.Show();
        ShowOrHideBanner(true);
        if (UserData.isSHowGdprTip)
        {
            UIManager.OpenWindow<GDPRView>();
        }
        int signin = UserData.Single.SigninIndex();
        if (signin >= 0)
        {
            UIManager.OpenWindow<SigninView>(-1, null, signin);
        }
    }

    public static void LoadNormalLevel()
    {
        SetUiRoot();
        Map.Ins.LoadRoom(UserData.Single.currLevel, true);
    }

    /// <summary>
    /// The current level of the story on play (UserData.currBranchTemplete).
    /// </summary>
    public static void LoadBranchLevel(bool isPlay)
    {
        SetUiRoot();
        Map.Ins.LoadRoom(UserData.Single.GetBranchCurrLevel(UserData.currBranchTemplete), isPlay);
    }

    public static void VersionUpdateToHome()
    {
        LoadSceneAnysc(Scene.DRESSSCENE, LoadDress);
    }

    /// <summary>
    /// false at a level's end: records a main level's pass and opens the result screen of the A/B
    /// group (0 B, 1 C, 2 D, 3 E); true when the outfit window closes: the open one shows its buttons.
    /// </summary>
    public static void OpenResultView(bool isShowBtns)
    {
        if (isShowBtns)
        {
            ResultBaseView v = UIManager.GetWindow<ResultBView>();
            if (v == null) v = UIManager.GetWindow<ResultCView>();
            if (v == null) v = UIManager.GetWindow<ResultDView>();
            if (v == null) v = UIManager.GetWindow<ResultEView>();
            if (v != null)
            {
                v.ShowBtns(true);
            }
            return;
        }

        if (!UserData.isBranchMap)
        {
            UserData.Single.PassLevel(Map.currRoomId);
        }
        switch (int.Parse(RenveVanHelper.GetConversion()))
        {
            case 1: UIManager.OpenWindow<ResultCView>(); break;
            case 2: UIManager.OpenWindow<ResultDView>(); break;
            case 3: UIManager.OpenWindow<ResultEView>(); break;
            default: UIManager.OpenWindow<ResultBView>(); break;
        }
    }

    public static void GDPR_MT(int type, string value)
    {
        DeltaDNAEventHelper.TrackEvent("gdpr", type, value);
    }

    /// <summary>
    /// Also sets PBase.IsShowBanner, which the scene script's banner check reads.
    /// </summary>
    public static void ShowOrHideBanner(bool isShow)
    {
        if (UserData.Single.isNoADS)
        {
            return;
        }
        PBase.IsShowBanner = isShow;
        if (isShow)
        {
            AdsManager.ShowBanner();
        }
        else
        {
            AdsManager.HideBanner();
        }
    }

    public static void HideNewCrossHop(InfoType type)
    {
        AdsManager.HideCrossPromo(type.ToString());
    }

    public static void ShowNewCrossForCenterBottomHop(int index, RectTransform trs, InfoType type)
    {
        AdsManager.ShowCrossPromo(index, trs, type.ToString());
    }

    /// <summary>
    /// Windows go under the UIRoot of the scene just loaded.
    /// </summary>
    private static void SetUiRoot()
    {
        UIManager.UiRoot = GameObject.Find("UIRoot").transform;
    }
}
