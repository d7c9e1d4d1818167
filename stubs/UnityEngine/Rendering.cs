// Stand-in for Unity's engine: plain rendering and animation parts (Camera with its projection maths, Animator, ParticleSystem, Material, Shader, renderers, RenderTexture, Font); they keep their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        float? fixedAspect;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return fixedAspect ?? pixelWidth / (float)pixelHeight; } set { fixedAspect = value; } }
        public void Render() { }

        float HalfHeight(float z) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight(l.z), hw = hh * aspect;
            return new Vector3(l.x / (2 * hw) + 0.5f, l.y / (2 * hh) + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight(position.z), hw = hh * aspect;
            var l = new Vector3((position.x - 0.5f) * 2 * hw, (position.y - 0.5f) * 2 * hh, position.z);
            return transform.position + transform.rotation * l;
        }
        /// <summary>A ray from the near plane through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 o = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(o, orthographic ? transform.forward : o - transform.position);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state ?? ""; }
        /// <summary>True for the state's name or a "Layer.State" path ending in it.</summary>
        public bool IsName(string name) { return state.Length > 0 && (name == state || name.EndsWith("." + state)); }
    }

    /// <summary>Keeps the current state per layer (last played, or the state named by a bool set true); nothing reads weights back.</summary>
    public class Animator : Behaviour
    {
        HashSet<string> triggers = new HashSet<string>();
        Dictionary<int, string> states = new Dictionary<int, string>();

        /// <summary>Settable from a prefab field (default 1).</summary>
        public int layerCount { get; private set; } = 1;

        public void SetBool(string name, bool value)
        {
            for (int l = 0; l < layerCount; l++)
                if (value) states[l] = name;
                else if (states.TryGetValue(l, out var s) && s == name) states.Remove(l);
        }
        /// <summary>
        /// Triggers are gathered and never read or cleared, so unlike in Unity none of them starts
        /// a transition.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { states[layer < 0 ? 0 : layer] = stateName; }

        public void SetLayerWeight(int layerIndex, float weight) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(states.TryGetValue(layerIndex, out var s) ? s : ""); }
    }

    /// <summary>Keeps its emission rate (prefab field rateOverTime).</summary>
    public sealed class ParticleSystem : Component
    {
        float rateOverTime = 10f;
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve rateOverTime { get { return ps.rateOverTime; } set { ps.rateOverTime = value.constant; } }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; }
            public float constant { get; set; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
    }

    public class Shader : Object
    {
        static Dictionary<string, Shader> shaders;
        static Dictionary<string, Shader> found { get { return shaders ?? (shaders = new Dictionary<string, Shader>()); } }
        /// <summary>
        /// An unknown name still yields a new Shader here, cached by name; Unity returns null when
        /// no shader has that name.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>Keeps its texture properties by name; float properties are taken and not kept (nothing reads them back).</summary>
    public class Material : Object
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 3000;
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string name, float value) { }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out var t) ? t : null; }
    }

    public class Renderer : Component
    {
        [NonSerialized] Material instance;
        /// <summary>This renderer's own material (made on first use).</summary>
        public Material material
        {
            get { return instance ?? (instance = new Material(Shader.Find("Sprites/Default"))); }
            set { instance = value; }
        }
        /// <summary>
        /// A zero-size box at the position; Unity's MeshRenderer gives the world box of its mesh.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        /// <summary>World box of the sprite (100 pixels a unit, centred pivot).</summary>
        public override Bounds bounds
        {
            get
            {
                if (sprite == null || sprite.texture == null) return new Bounds(transform.position, Vector3.zero);
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(sprite.texture.width / 100f * Math.Abs(s.x), sprite.texture.height / 100f * Math.Abs(s.y), 0));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public enum RenderTextureFormat { ARGB32, Default }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Depth and format are dropped in this stub, while Unity's RenderTexture keeps them in its
        /// depth and format properties.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { w = width; h = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public static RenderTexture active { get; set; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            return new RenderTexture(width, height, depthBuffer, format);
        }
        /// <summary>Hands back a texture from GetTemporary; with no pool here it is destroyed.</summary>
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) Destroy(temp); }
    }

    public class Font : Object { }
}
