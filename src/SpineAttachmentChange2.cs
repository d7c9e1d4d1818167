using MiniFramework;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Dresses the girl's skeleton in the cloth, hair and shoes she wears (textures
/// UI/Cloth/&lt;category&gt;_&lt;two-digit index&gt;) at start, on Refresh and on CHANGE_SKIN.
/// </summary>
[RequireComponent(typeof(SpineAttachmentChange))]
public class SpineAttachmentChange2 : MonoBehaviour
{
    private void Awake()
    {
        MsgHandle.Instance.Add<int, int, int>(Define.Msg.CHANGE_SKIN, OnChangeSkin);
    }

    private void Start()
    {
        Refresh();
    }

    private void OnDestroy()
    {
        MsgHandle.Instance.Remove<int, int, int>(Define.Msg.CHANGE_SKIN, OnChangeSkin);
    }

    public void Refresh()
    {
        var dic = UserData.Single.GetEquipDressDic();
        OnChangeSkin(dic["cloth"], dic["hair"], dic["shoes"]);
    }

    private void OnChangeSkin(int cloth, int hair, int shoes)
    {
        Change("cloth", cloth);
        Change("hair", hair);
        Change("shoes", shoes);
    }

    private void Change(string slotName, int index)
    {
        GetComponent<SpineAttachmentChange>().ChangeTexture(GetComponent<SkeletonAnimation>().skeleton, GetComponent<MeshRenderer>(),
            slotName, Resources.Load<Texture2D>(string.Format("UI/Cloth/{0}_{1:00}", slotName, index)));
    }
}
