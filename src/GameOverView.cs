/*
 * Shown after a lost level: after two seconds it either returns to play or opens RelifeView.
 * Outside a branch map with ChooseId at most 1 the player goes back to play; otherwise RelifeView
 * is offered and this view closes. With gameFlow 1 going back restarts the level in place; with
 * any other value it loads the dress scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniFramework;
using UnityEngine;

public class GameOverView : BaseView
{
    static UnityEngine.Events.UnityAction so;

    #region MonoBehaviour

    private void Awake()
    {
        StartCoroutine(Delay());
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(2);
        if(!UserData.isBranchMap && UserData.Single.ChooseId <= 1)
        {
            ReturnHome();
        }
        else
        {
            UIManager.OpenWindow<RelifeView>();
            Close();
        }
    }
    private void ReturnHome()
    {
        if (UserData.Single.isCheckIns)
        {
            // The interstitial is shown first; the rest of ReturnHome runs without waiting for it.
            AdsManager.ShowInterstitialAds(AdsManager.EInserType.LevelFail, null);
        }
        if (Define.gameFlow == 1)
        {
            // Restarts the level in the current scene: the windows and map are reset, the main
            // view opens, and the restart is tracked and sent.
            UIManager.CloseAllWindows();
            Map.Ins.Reset();
            UIManager.OpenWindow<MainView>();
            ActionMap.Ins.RunAction();
            
            MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.GAMEOVER_NEXT);
            
            DeltaDNAEventHelper.TrackLevelReplayEvent(Map.currRoomId);
            UserData.Single.SendGameStartMt(0);
        }
        else
        {
            API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
        }
    }


    
    #endregion
}
