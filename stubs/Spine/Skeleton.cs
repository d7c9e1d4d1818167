// Replaces the Spine runtime's skeleton types that SpineAttachmentChange uses: slots and their region and mesh attachments.
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        public List<Slot> Slots = new List<Slot>();

        /// <summary>
        /// A skeleton of the named slots, each wearing a RegionAttachment named after it.
        /// </summary>
        internal Skeleton(IEnumerable<string> slotNames)
        {
            foreach (string name in slotNames)
            {
                Slots.Add(new Slot(new SlotData(name), new RegionAttachment(name)));
            }
        }

        public Slot FindSlot(string slotName)
        {
            return Slots.Find(s => s.Data.Name == slotName);
        }
    }

    public class SlotData
    {
        public string Name { get; private set; }

        internal SlotData(string name) { Name = name; }
    }

    /// <summary>
    /// An attachment set on the slot stays until SetAttachmentToSetupPose puts the slot's own back.
    /// </summary>
    public class Slot
    {
        readonly Attachment setup;

        public SlotData Data { get; private set; }
        public Attachment Attachment { get; set; }

        internal Slot(SlotData data, Attachment setup)
        {
            Data = data;
            this.setup = setup;
            Attachment = setup;
        }

        public void SetAttachmentToSetupPose() { Attachment = setup; }
    }

    public abstract class Attachment
    {
        public string Name { get; private set; }

        protected Attachment(string name) { Name = name; }
    }

    public class RegionAttachment : Attachment
    {
        public float x, y;
        public float[] offset = new float[8], uvs = new float[8];

        public float X { get { return x; } set { x = value; } }
        public float Y { get { return y; } set { y = value; } }
        public float Rotation { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public float Width { get; set; }
        public float Height { get; set; }
        public string Path { get; set; }
        public object RendererObject { get; set; }
        public float[] UVs { get { return uvs; } }

        public RegionAttachment(string name) : base(name) { }

        /// <summary>
        /// Corner UVs in the order bottom-left, top-left, top-right, bottom-right; rotate turns the region a quarter.
        /// </summary>
        public void SetUVs(float u, float v, float u2, float v2, bool rotate)
        {
            uvs = rotate ? new[] { u2, v2, u, v2, u, v, u2, v } : new[] { u, v2, u, v, u2, v, u2, v2 };
        }
    }

    public class MeshAttachment : Attachment
    {
        public int[] triangles;

        public int[] Bones { get; set; }
        public float[] Vertices { get; set; }
        public int WorldVerticesLength { get; set; }
        public int[] Triangles { get { return triangles; } set { triangles = value; } }
        public int[] Edges { get; set; }
        public int HullLength { get; set; }
        public string Path { get; set; }
        public object RendererObject { get; set; }
        public bool RegionRotate { get; set; }
        public float RegionU { get; set; }
        public float RegionV { get; set; }
        public float RegionU2 { get; set; }
        public float RegionV2 { get; set; }
        public float[] RegionUVs { get; set; }
        public float[] UVs { get; private set; }

        public MeshAttachment(string name) : base(name) { }

        /// <summary>
        /// Maps RegionUVs (0..1 within the region) into the region's U/V bounds.
        /// </summary>
        public void UpdateUVs()
        {
            float[] r = RegionUVs ?? new float[0];
            float w = RegionU2 - RegionU, h = RegionV2 - RegionV;
            UVs = new float[r.Length];
            for (int i = 0; i + 1 < r.Length; i += 2)
            {
                UVs[i] = RegionRotate ? RegionU + r[i + 1] * w : RegionU + r[i] * w;
                UVs[i + 1] = RegionRotate ? RegionV + h - r[i] * h : RegionV + r[i + 1] * h;
            }
        }
    }

    public enum TextureWrap { MirroredRepeat, ClampToEdge, Repeat }

    public class AtlasPage
    {
        public string name;
        public int width, height;
        public TextureWrap uWrap, vWrap;
        public object rendererObject;
    }

    public class AtlasRegion
    {
        public AtlasPage page;
        public int width, height, originalWidth, originalHeight;
        public bool rotate;
    }
}
