using MiniFramework;
using UnityEngine.Events;

/// <summary>
/// Offers a side story through BranchTipView: OK takes the player to the story, as the result
/// screens' Plot button does, and cancel runs onCancel.
/// </summary>
public class BranchShowView : BaseView
{
    public static void Create(StoriesItems.StoriesItem story, UnityAction onCancel)
    {
        BranchTipView.Create(story.begin, () =>
        {
            UserData.isBranchMap = true;
            API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
        }, onCancel);
    }

    /// <summary>
    /// Opened as a window (ResultEView): offers the first video story whose next level is locked,
    /// or the first story; cancel goes to the dress scene.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        Close();
        UserData u = UserData.Single;
        var list = Conf.storiesItems.list;
        var story = list.Find(s => s.type == 1 && !u.CheckBranchLevelUnlokck(s, u.GetBranchCurrLevel(s)));
        if (story == null)
        {
            story = list[0];
        }
        Create(story, () => API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress));
    }
}
