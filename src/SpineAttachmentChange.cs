/*
 * Replaces the images in Spine skeleton slots with standalone textures. For each slot it builds a
 * new region or mesh attachment copying the original's geometry, backed by an AtlasRegion spanning
 * the whole texture and a new Sprites/Default material, and records that material by slot name.
 * Replacing a slot destroys its recorded material first, and a null texture returns a replaced
 * slot to its setup-pose attachment. The skeleton and renderer from the first call are kept and
 * used by all later calls.
 */
using DG.Tweening;
using MiniFramework;
using System.Collections.Generic;
using Spine;
using Spine.Unity.Examples;
using UnityEngine;

public class SpineAttachmentChange : MonoBehaviour
{
    private Skeleton skeleton;
    private MeshRenderer render;

    /// <summary>
    /// Fallback texture, loaded in Start, used when a null texture reaches a slot that has no
    /// replacement yet.
    /// </summary>
    private Texture2D TextureNone;

    /// <summary>
    /// Materials created here, one per replaced slot name; an entry is removed whenever its
    /// material is destroyed.
    /// </summary>
    private Dictionary<string, Material> m_slotDict = new Dictionary<string, Material>();
    private void Awake()
    {
    }

    void Start()
    {
        Preload();
    }

    private void Preload()
    {
        TextureNone = Resources.Load("UI/Cloth/none") as Texture2D;
    }

    /// <summary>
    /// Pairs slotNameList and spriteList by index, so spriteList needs at least as many entries; a
    /// null sprite passes a null texture, which resets that slot.
    /// </summary>
    public void ChangeTexture(Skeleton sk, MeshRenderer rd, List<string> slotNameList, List<Sprite> spriteList)
    {
        if (skeleton == null)
        {
            skeleton = sk;
        }
        if (render == null)
        {
            render = rd;
        }
        for (int i = 0; i < slotNameList.Count; i++)
        {
            if (spriteList[i] != null)
            {
                ChangeTexture(sk, rd, slotNameList[i], spriteList[i].texture);
            }
            else
            {
                ChangeTexture(sk, rd, slotNameList[i], null);
            }

        }

    }


    public void ChangeTexture(Skeleton sk, MeshRenderer rd, string slotName, Texture2D texture)
    {
        if (skeleton == null)
        {
            skeleton = sk;
        }
        if (render == null)
        {
            render = rd;
        }
        // Looks the slot up on the cached skeleton, not on sk; names not found are ignored.
        Slot slot = skeleton.FindSlot(slotName);
        if (slot == null)
        {
            return;
        }
        // A null texture either resets a replaced slot and returns or, if the slot was never
        // replaced, falls through and installs TextureNone.
        if (texture == null)
        {
            texture = TextureNone;
            Material mat = null;
            if (m_slotDict.ContainsKey(slot.Data.Name))
            {
                m_slotDict.TryGetValue(slot.Data.Name, out mat);
                Destroy(mat);
                m_slotDict.Remove(slot.Data.Name);
                slot.SetAttachmentToSetupPose();
                return;
            }
        }

        if (m_slotDict.ContainsKey(slot.Data.Name))
        {
            // The old material is destroyed before the new one takes its place.
            Destroy(m_slotDict[slot.Data.Name]);
            m_slotDict.Remove(slot.Data.Name);
        }
        // Only region and mesh attachments are rebuilt; any other attachment type keeps its
        // current attachment.
        if (slot.Attachment is RegionAttachment)
        {
            CreateRegionAttachmentByTexture(slot, texture);
        }
        else if (slot.Attachment is MeshAttachment)
        {
            CreateMeshAttachmentByTexture(slot, texture);
        }

    }

    private Material CreateRegionAttachmentByTexture(Slot slot, Texture2D texture)
    {
        if (slot == null)
        {
            return null;
        }
        RegionAttachment src = slot.Attachment as RegionAttachment;
        if (null == src || null == texture)
        {
            return null;
        }
        RegionAttachment target = new RegionAttachment(src.Name);

        target.RendererObject = CreateRegion(texture);
        target.Width = src.Width;
        target.Height = src.Height;
        target.offset = src.offset;
        target.Path = src.Path;
        target.X = src.X;
        target.y = src.Y;
        target.Rotation = src.Rotation;
        target.ScaleX = src.ScaleX;
        target.ScaleY = src.ScaleY;
        // Maps the full texture, u from 0 to 1 and v from 1 to 0, the same range the mesh path
        // sets.
        target.SetUVs(0, 1, 1, 0, false);

        Material material = new Material(Shader.Find("Sprites/Default"));
        material.mainTexture = texture;

        // Takes the skeleton renderer's queue so the slot draws in the same pass, and the page's
        // rendererObject then carries this material for the new attachment.
        material.renderQueue = render.material.renderQueue;

        (target.RendererObject as AtlasRegion).page.rendererObject = material;

        slot.Attachment = target;
        m_slotDict.Add(slot.Data.Name, material);

        return material;
    }

    private Material CreateMeshAttachmentByTexture(Slot slot, Texture2D texture)
    {
        if (slot == null)
        {
            return null;
        }
        MeshAttachment src = slot.Attachment as MeshAttachment;
        if (null == src || null == texture)
        {
            return null;
        }
        MeshAttachment target = new MeshAttachment(src.Name);

        target.RendererObject = CreateRegion(texture);

        target.Path = src.Path;
        // Bones, edges, triangles and vertices are shared with the source attachment, not copied.
        target.Bones = src.Bones;
        target.Edges = src.Edges;
        target.Triangles = src.triangles;
        target.Vertices = src.Vertices;
        target.WorldVerticesLength = src.WorldVerticesLength;

        target.HullLength = src.HullLength;
        target.RegionRotate = false;
        target.RegionU = 0;
        target.RegionV = 1;
        target.RegionU2 = 1;
        target.RegionV2 = 0;
        // UpdateUVs maps the source's region UVs into the full 0 to 1 region, so the mesh keeps
        // its layout on the new texture.
        target.RegionUVs = src.RegionUVs;
        target.UpdateUVs();

        Material material = new Material(Shader.Find("Sprites/Default"));
        material.mainTexture = texture;

        material.renderQueue = render.material.renderQueue;

        (target.RendererObject as AtlasRegion).page.rendererObject = material;

        slot.Attachment = target;
        m_slotDict.Add(slot.Data.Name, material);

        return material;
    }

    /// <summary>
    /// Treats the whole texture as one unrotated region and page with clamped wrap; the callers set
    /// the UV range.
    /// </summary>
    private AtlasRegion CreateRegion(Texture2D texture)
    {
        AtlasRegion info = new AtlasRegion();
        info.width = texture.width;
        info.height = texture.height;
        info.originalWidth = texture.width;
        info.originalHeight = texture.height;
        info.rotate = false;

        info.page = new AtlasPage();
        info.page.name = texture.name;
        info.page.width = texture.width;
        info.page.height = texture.height;
        info.page.uWrap = TextureWrap.ClampToEdge;
        info.page.vWrap = TextureWrap.ClampToEdge;

        return info;
    }

    /// <summary>
    /// Applies one render queue to the skeleton's renderer and every replacement material so they
    /// keep drawing together.
    /// </summary>
    public void UpdateRenderQuene(int renderQueue)
    {
        var mat = GetComponent<MeshRenderer>().material;
        mat.renderQueue = renderQueue;
        foreach (KeyValuePair<string, Material> item in m_slotDict)
        {
            item.Value.renderQueue = renderQueue;
        }
    }
}
