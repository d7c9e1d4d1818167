/*
 * xUnit tests that bring the game to the home screen through the World and Host helpers, then
 * check edit-mode level loading, the camera controller's save, reset and fit, picture capture and
 * preview rigs, and which windows CloseAllWindows keeps.
 */
using System.IO;
using MiniFramework;
using MiniFramework.Editor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Edit mode, the camera tools and the framework's window rules.</summary>
public class EditTests
{
    [Fact]
    public void InEditModeALevelLoadsFromResourcesAndAWrongPickOnlySaysGameOver()
    {
        World.StartToHome();
        World.Click("UIRoot/HomeView/ClickArea");
        World.WaitFor(() => UIManager.GetWindow<MainView>() != null, 3);
        UIManager.CloseAllWindows();
        ActionMap.isEdit = true;
        ActionMap.Load(Conf.mapJD["levels"][1].ToJson());
        Map.Ins.LoadRoom(1002, true);
        UIManager.OpenWindow<MainView>();
        Assert.NotNull(GameObject.Find("Map/SceneRoot/Stage1002(Clone)"));
        // In edit mode the pick at 0,0 is expected to be a wrong one: it brings up the GAME OVER
        // message box within 5 seconds but never opens a GameOverView.
        World.Pick(0, 0);
        World.WaitFor(() => World.Active("UIRoot/MessageBox"), 5);
        Assert.Equal("GAME OVER！", World.Text("UIRoot/MessageBox/Text"));
        Assert.Null(UIManager.GetWindow<GameOverView>());
    }

    [Fact]
    public void TheCameraSavesRestoresAndFitsItsSettings()
    {
        World.StartToHome();
        CameraController cam = CameraController.Instanse;
        cam.Mark();
        string saved = cam.GetJson();
        cam.towardPos = new Vector3(5, 0, 0);
        cam.viewField = 8;
        // Setting viewField must change the orthographic size at once, and Reset(true) must
        // restore size 10 and position 0,0,-10.
        Assert.Equal(8, cam.mycamera.orthographicSize);
        cam.Reset(true);
        Assert.Equal(10, cam.mycamera.orthographicSize);
        Assert.Equal(new Vector3(0, 0, -10), cam.transform.localPosition);

        cam.SetJson(JsonUtility.FromJson<CameraData>(saved));
        cam.viewField = 20;
        cam.Adatp();
        // After the saved data is applied, Adatp fits the size back to 10 even though viewField
        // was just set to 20.
        Assert.Equal(10, cam.mycamera.orthographicSize, 3);

        bool near = false;
        cam.Near(() => near = true);
        World.Wait(2.2f);
        Assert.True(near);
        cam.Shake();
        World.Wait(0.3f);
        Assert.NotEqual(-32.7f, cam.mycamera.transform.localPosition.x);
    }

    [Fact]
    public void CameraCaptureWritesAPictureAndEachPreviewGetsItsOwnRig()
    {
        World.StartToHome();
        // Pointing dataPath at the persistent folder makes the capture's Map/Picture path fall
        // under it, and that directory is created first.
        Application.dataPath = Application.persistentDataPath;
        Directory.CreateDirectory(Application.dataPath + "/MiniFramework/Resources/Map/Picture");
        var capture = new GameObject("Capture").AddComponent<CameraCapture>();
        capture.targetCamera = CameraController.Instanse.mycamera;
        EngineLoop.Step();
        MsgHandle.Instance.Dispatcher(Def.Msg.CAMERA_PICTURE, "shot");
        Assert.True(File.Exists(Application.dataPath + "/MiniFramework/Resources/Map/Picture/shot.png"));

        var image = new GameObject("Preview", typeof(RectTransform)).AddComponent<RawImage>();
        Transform a = RenderManager.GetInstance().AddEntityToRender(image);
        Transform b = RenderManager.GetInstance().AddEntityToRender(image);
        // Each AddEntityToRender call, even for the same image, gives its own rig, placed 1000
        // units further along x.
        Assert.Equal(1000, b.position.x - a.position.x, 3);
        Assert.NotNull(image.texture);
    }

    [Fact]
    public void CloseAllWindowsSparesLoadingWindowsAndGoingHomeFromALevelWorks()
    {
        World.StartToHome();
        UIManager.OpenWindow<ResLoadView>();
        UIManager.CloseAllWindows();
        // The loading window survives CloseAllWindows, while the home window does not.
        Assert.True(World.Active("UIRoot/ResLoadView"));
        Assert.Null(UIManager.GetWindow<HomeView>());

        World.Fresh();
        Host.Start();
        World.WaitFor(() => UIManager.GetWindow<HomeView>() != null, 10);
        World.Click("UIRoot/HomeView/ClickArea");
        World.WaitFor(() => World.Active("UIRoot/MainView/Home"), 3);
        World.Click("UIRoot/MainView/Home");
        World.WaitFor(() => World.Active("UIRoot/HomeView"), 3);
        Assert.Equal("DressScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
