/*
 * Shows room decorations as sprites on this object's child SpriteRenderers, keyed by each child's
 * name. Start subscribes to the change-decoration message, maps the children, applies the equipped
 * index of each of seven types, then moves three items outward on screens wider than the source
 * art. A change either swaps the target texture at once or, for names waiting in the user's unlock
 * set, runs a 0.8 second dissolve from the previously shown texture, whose path oldDic records,
 * while a particle effect rises over the sprite.
 */
using MiniFramework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecorationChange : MonoBehaviour
{
    /// <summary>
    /// Last sprite path shown per decoration type; it is the source texture of the next dissolve
    /// and is rewritten after every change. Being static, it keeps its values across instances of
    /// this component.
    /// </summary>
    public static Dictionary<string, string> oldDic = new Dictionary<string, string>
    {
        {"carpet","decorations/carpet/carpet_01" },
        {"curtain","decorations/curtain/curtain_01" },
        {"ground","decorations/ground/ground_01" },
        {"light","decorations/light/light_01" },
        {"sofa","decorations/sofa/sofa_01" },
        {"table","decorations/table/table_01" },
        {"wall","decorations/wall/wall_01" }
    };

    /// <summary>资源图宽</summary>
    public float SourceWidth;
    /// <summary>资源图高</summary>
    public float SourceHight;

    /// <summary>
    /// Running dissolve coroutine, or null once Up finishes; starting a new dissolve stops the old
    /// one.
    /// </summary>
    private Coroutine coroutine;
    /// <summary>The material of the running dissolve.</summary>
    private Material dissolving;

    /// <summary>
    /// Filled by SetDecorationRenderer, which Start calls before InitDecoration and ResetScale
    /// because both look entries up by name.
    /// </summary>
    Dictionary<string, SpriteRenderer> DecorationRendererDic = new Dictionary<string, SpriteRenderer>();

    void Start()
    {
        MsgHandle.Instance.Add<int, string>(Define.Msg.CHANGE_DECORATION, ChangeDecorationBySelect);
        SetDecorationRenderer();
        InitDecoration();
        ResetScale();
    }

    void ResetScale()
    {
        // With 1080x1920 source art on a 1440x1920 screen, 0.5625 against 0.75 gives a factor of
        // about 1.33, so the sofa, light and table x positions scale by 1.33; a narrower screen
        // gives a factor below 1 and nothing moves.
        float sourceResolution = SourceWidth / SourceHight;
        float targetResolution = (float)Screen.width / Screen.height;
        float adaptiveXScale = targetResolution / sourceResolution;
        if (adaptiveXScale > 1f)
        {
            Transform sofa = DecorationRendererDic["sofa"].transform;
            sofa.localPosition = new Vector3(sofa.localPosition.x * adaptiveXScale, sofa.localPosition.y, sofa.localPosition.z);

            Transform light = DecorationRendererDic["light"].transform;
            light.localPosition = new Vector3(light.localPosition.x * adaptiveXScale, light.localPosition.y, light.localPosition.z);

            Transform table = DecorationRendererDic["table"].transform;
            table.localPosition = new Vector3(table.localPosition.x * adaptiveXScale, table.localPosition.y, table.localPosition.z);
        }
    }

    void InitDecoration()
    {
        Dictionary<string, int> currentIndexDic = UserData.Single.GetEquipDressDic();
        string[] dressType = { "curtain", "wall", "ground", "sofa", "light", "table", "carpet" };
        foreach (string dress in dressType)
        {
            // Every listed type needs an entry in the equipped dictionary, or the indexer throws.
            ChangeDecorationBySelect(currentIndexDic[dress], dress);
        }
    }



    void SetDecorationRenderer()
    {
        DecorationRendererDic.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            SpriteRenderer renderer = transform.GetChild(i).GetComponent<SpriteRenderer>();
            DecorationRendererDic.Add(renderer.gameObject.name, renderer);
        }
    }

    private void OnDestroy()
    {
        MsgHandle.Instance.Remove<int, string>(Define.Msg.CHANGE_DECORATION, ChangeDecorationBySelect);
        DecorationRendererDic.Clear();
    }

    /// <summary>
    /// 切换装饰
    /// </summary>
    /// <param name="index">索引</param>
    /// <param name="itemName">物品名称</param>
    public void ChangeDecorationBySelect(int index, string itemName)
    {
        // The 0 is literal, so index 1 gives decorations/sofa/sofa_01 but index 12 gives sofa_012.
        string imgPath = string.Format("decorations/{0}/{1}_0{2}", itemName, itemName, index);//decorations/curtain/curtain_01

        Sprite sprite = Resources.Load<Sprite>(imgPath);
        if (null != sprite)
        {
            if (DecorationRendererDic.ContainsKey(itemName))
            {
                SpriteRenderer renderer = DecorationRendererDic[itemName];

                // A name in unLockDress gets the dissolve and is then removed, so it plays once
                // and later picks of that type swap instantly.
                if (UserData.Single.unLockDress.ContainsKey(itemName))
                {
                    if (coroutine != null)
                    {
                        // An earlier dissolve that is stopped is shown finished.
                        StopCoroutine(coroutine);
                        dissolving.SetFloat("_Value", 1);
                    }

                    // Kept so a later change can force this material to its finished state if its
                    // dissolve is cut short.
                    dissolving = renderer.material;
                    // The dissolve starts at _Value 0 with the previous sprite as _SourceTex and
                    // the new one as _TargetTex; Up raises _Value to 1.
                    renderer.material.SetFloat("_Value", 0);
                    Sprite source = Resources.Load<Sprite>(oldDic[renderer.name]);
                    renderer.material.SetTexture("_SourceTex", source.texture);
                    renderer.material.SetTexture("_TargetTex", sprite.texture);

                    // The effect starts at the bottom centre of the sprite's bounds, scaled to a
                    // fifth of its width.
                    Vector3 size = renderer.bounds.size;
                    GameObject effect = Utils.PlayEffect("Particles/da",
                        renderer.bounds.center - Vector3.up * size.y * 0.5f,
                        Vector3.one * size.x / 5, 3f, null);
                    coroutine = StartCoroutine(Up(effect.transform, size.y, renderer.material));
                    UserData.Single.unLockDress.Remove(itemName);
                }
                else
                {
                    renderer.material.SetFloat("_Value", 1);
                    renderer.material.SetTexture("_TargetTex", sprite.texture);
                }

                // Recorded after either branch so the next dissolve of this type starts from this
                // sprite.
                oldDic[renderer.name] = imgPath;
            }
        }
        else
        {
            Debug.Log(string.Format("<color=yellow>不能发现图片 路径：[{0}]</color>", imgPath));
        }
    }
    /// <summary>
    /// Each frame sets _Value to the elapsed fraction of 0.8 seconds and lifts the effect by that
    /// fraction of height, so at 0.4 seconds _Value is 0.5. The last frame can pass 0.8, so _Value
    /// is pinned to 1 afterwards and coroutine is cleared.
    /// </summary>
    IEnumerator Up(Transform trs, float height, Material material)
    {
        Common.PlaySoundEffect("SFX:changefamily");
        Vector3 startVer = trs.localPosition;
        float time = 0;
        while (time < 0.8f)
        {
            material.SetFloat("_Value", time / 0.8f);
            time += Time.deltaTime;
            trs.localPosition = startVer + Vector3.up * (time / 0.8f) * height;

            yield return null;
        }
        material.SetFloat("_Value", 1);
        coroutine = null;
    }
}
