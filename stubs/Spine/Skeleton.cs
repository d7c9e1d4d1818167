// Replaces the Spine runtime's skeleton types that SpineAttachmentChange uses: slots and their region and mesh attachments.
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        readonly List<Slot> slots = new List<Slot>();

        /// <summary>
        /// A skeleton of the named slots, each wearing a RegionAttachment named after it.
        /// </summary>
        internal Skeleton(IEnumerable<string> slotNames)
        {
            foreach (string name in slotNames)
            {
                slots.Add(new Slot(new SlotData(name), new RegionAttachment(name)));
            }
        }

        public Slot FindSlot(string slotName)
        {
            return slots.Find(s => s.Data.Name == slotName);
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

    /// <summary>
    /// Keeps what SpineAttachmentChange copies from one attachment to the next; texture coordinates are
    /// not kept, as nothing is drawn.
    /// </summary>
    public class RegionAttachment : Attachment
    {
        public float y;
        public float[] offset;

        public float X { get; set; }
        public float Y { get { return y; } set { y = value; } }
        public float Rotation { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public float Width { get; set; }
        public float Height { get; set; }
        public string Path { get; set; }
        public object RendererObject { get; set; }

        public RegionAttachment(string name) : base(name) { }

        public void SetUVs(float u, float v, float u2, float v2, bool rotate) { }
    }

    /// <summary>
    /// Keeps what SpineAttachmentChange copies from one attachment to the next; texture coordinates are
    /// not worked out, as nothing is drawn.
    /// </summary>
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

        public MeshAttachment(string name) : base(name) { }

        public void UpdateUVs() { }
    }

    public enum TextureWrap { ClampToEdge }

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
