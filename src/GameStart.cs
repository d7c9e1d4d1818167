using MiniFramework;
using UnityEngine;

public class GameStart : PBase
{
    /// <summary>
    /// Kept across scenes, so the banner check and the back key of PBase run the whole game. The
    /// 10001/10003 bundles are asked for once the server's config is ready (ResManager fails a
    /// bundle without config). Loading ends on ABTest_Init, sent once the remote config is ready
    /// (the consent is checked before it).
    /// </summary>
    protected override void SuperStart()
    {
        base.SuperStart();
        DontDestroyOnLoad(gameObject);
        UIManager.UiRoot = GameObject.Find("UIRoot").transform;
        GdprInit.Init();
        RenveVanHelper.Init(() => MsgHandle.Instance.Dispatcher(Define.Msg.ABTest_Init));
        UserData.isSHowGdprTip = Gdpr.IsEu() && TopGdprTips.isshow;
        ResManager.Init(ResourceManager.Init);
        ResourcesLoad.Init(Constant.Get().serverUrl);
        LoadView.Create(API.StartGame);
    }
}
