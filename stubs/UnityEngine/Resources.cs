// Stand-in for Unity's engine: Resources, AssetBundle, the plain prefab loader, TextAsset, Texture2D, Sprite and SpriteAtlas.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.U2D;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
    }

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
    }

    /// <summary>A placeholder picture: only its size is real; EncodeToPNG gives a blank PNG of that size.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { w = width; h = height; }
        /// <summary>
        /// ReadPixels does nothing in this stub, so the texture never receives pixels; Unity copies
        /// the given rectangle of the active render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        /// <summary>
        /// Apply does nothing here; in Unity it uploads pixel changes made on the CPU to the
        /// graphics card.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// Unity encodes the texture's real pixels, but this stub always encodes a blank RGBA image
        /// (colour type 6, every byte zero, so transparent black), and a width or height of 0
        /// becomes 1.
        /// </summary>
        public byte[] EncodeToPNG() { return Png.Blank(Math.Max(1, w), Math.Max(1, h)); }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }

    static class Png
    {
        /// <summary>Width and height from a PNG header (0,0 when it is not a PNG).</summary>
        internal static Texture2D Read(byte[] b, string name)
        {
            int w = 0, h = 0;
            // Unlike Unity, which decodes the image, this reads only the size: the big-endian
            // width and height at bytes 16 to 23, inside the IHDR chunk. Data whose bytes 1 to 3
            // are not PNG, such as a JPG, gives a 0 by 0 texture.
            if (b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
            }
            return new Texture2D(w, h) { name = name };
        }

        internal static byte[] Blank(int w, int h)
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            WriteBigEndian(ihdr, 0, w); WriteBigEndian(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(ms, "IHDR", ihdr);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true))
            {
                var row = new byte[w * 4 + 1];
                for (int y = 0; y < h; y++) zs.Write(row, 0, row.Length);
            }
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }
        static void WriteBigEndian(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type).CopyTo(head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (var x in head.Skip(4).Concat(data))
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4];
            WriteBigEndian(c, 0, (int)~crc);
            s.Write(c, 0, 4);
        }
    }

    /// <summary>Turns a file (by extension) into the asset type asked for.</summary>
    static class Assets
    {
        internal static string[] ImageExt { get { return new[] { ".png", ".jpg" }; } }
        internal static string[] TextExt { get { return new[] { ".json", ".txt", ".bytes", ".csv", ".xml" }; } }

        internal static string[] Extensions(Type want)
        {
            if (want == typeof(GameObject) || typeof(Component).IsAssignableFrom(want)) return new[] { ".prefab" };
            if (want == typeof(Sprite) || typeof(Texture).IsAssignableFrom(want)) return ImageExt;
            if (want == typeof(TextAsset)) return TextExt;
            return new[] { ".prefab" }.Concat(ImageExt).Concat(TextExt).ToArray();
        }

        /// <summary>The asset for a file: a template GameObject, Texture2D/Sprite or TextAsset (cached by key).</summary>
        internal static Object Make(Dictionary<string, Object> cache, string key, string ext, Func<byte[]> read, Type want, Func<string, Type, Object> refs)
        {
            string name = Path.GetFileNameWithoutExtension(key);
            ext = ext.ToLowerInvariant();
            Object asset;
            if (ext == ".prefab")
            {
                if (!cache.TryGetValue(key, out asset))
                    cache[key] = asset = PrefabLoader.Parse(Encoding.UTF8.GetString(read()).TrimStart('\uFEFF'), refs);
                if (typeof(Component).IsAssignableFrom(want)) return ((GameObject)asset).GetComponent(want);
            }
            else if (ImageExt.Contains(ext))
            {
                if (!cache.TryGetValue(key, out asset)) cache[key] = asset = Png.Read(read(), name);
                if (want == typeof(Sprite))
                {
                    if (!cache.TryGetValue(key + "#sprite", out var sp)) cache[key + "#sprite"] = sp = new Sprite { texture = (Texture2D)asset, name = name };
                    return sp;
                }
            }
            else if (!cache.TryGetValue(key, out asset)) cache[key] = asset = new TextAsset(read()) { name = name };
            return want.IsInstanceOfType(asset) ? asset : null;
        }
    }

    public static class Resources
    {
        /// <summary>Folder that Load reads (stand-in only); default: Resources beside the binaries.</summary>
        static string root;
        static Dictionary<string, Object> loaded;
        public static string Root { get { return root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); } set { root = value; } }
        static Dictionary<string, Object> cache { get { return loaded ?? (loaded = new Dictionary<string, Object>()); } }
        internal static void ClearCache() { cache.Clear(); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(Root, path);
            // Unity loads a sprite atlas as one packed asset. Here the path names a folder, and
            // the atlas holds a sprite for each .png or .jpg directly in it, in ordinal file-name
            // order, cached per folder; a missing folder gives null.
            if (systemTypeInstance == typeof(SpriteAtlas))
            {
                if (!Directory.Exists(full)) return null;
                if (!cache.TryGetValue(full + "#atlas", out var atlas))
                    cache[full + "#atlas"] = atlas = new SpriteAtlas(Directory.GetFiles(full).Where(f => Assets.ImageExt.Contains(Path.GetExtension(f).ToLowerInvariant()))
                        .OrderBy(f => f, StringComparer.Ordinal).Select(f => (Sprite)Load(Path.GetRelativePath(Root, f).Substring(0, Path.GetRelativePath(Root, f).Length - Path.GetExtension(f).Length), typeof(Sprite)))) { name = Path.GetFileName(full.TrimEnd('/')) };
                return atlas;
            }
            foreach (var ext in Assets.Extensions(systemTypeInstance))
            {
                string file = full + ext;
                if (File.Exists(file)) return Assets.Make(cache, file, ext, () => File.ReadAllBytes(file), systemTypeInstance, Load);
            }
            return null;
        }

        /// <summary>
        /// Nothing is freed here, and the returned operation is already complete; Unity unloads
        /// assets that nothing references and completes its operation when that work ends.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        /// <summary>
        /// Does nothing; Unity frees the given asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }

    /// <summary>A zip of plain asset files; an asset is found by its file name without extension.</summary>
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        AssetBundle(byte[] zip)
        {
            using (var za = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
                foreach (var e in za.Entries)
                {
                    if (e.FullName.EndsWith("/")) continue;
                    using (var s = e.Open()) { var ms = new MemoryStream(); s.CopyTo(ms); files[e.FullName] = ms.ToArray(); }
                }
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("AssetBundle: no file " + path); return null; }
            return LoadFromMemory(File.ReadAllBytes(path));
        }
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try { return new AssetBundle(binary); }
            catch (InvalidDataException) { Debug.LogError("AssetBundle: the bytes are not a zip"); return null; }
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public Object LoadAsset(string name, Type type)
        {
            string n = Path.GetFileNameWithoutExtension(name);
            var exts = Assets.Extensions(type);
            foreach (var f in files.Keys)
                if (string.Equals(Path.GetFileNameWithoutExtension(f), n, StringComparison.OrdinalIgnoreCase) && exts.Contains(Path.GetExtension(f).ToLowerInvariant()))
                    return Make(f, type);
            return null;
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            var exts = Assets.Extensions(typeof(T));
            return files.Keys.Where(f => exts.Contains(Path.GetExtension(f).ToLowerInvariant())).Select(f => Make(f, typeof(T)) as T).Where(x => x != null).ToArray();
        }

        /// <summary>
        /// Only the cache is cleared and the argument is ignored, so loaded objects live on and
        /// LoadAsset keeps working by building new objects; Unity destroys loaded objects when the
        /// argument is true and cannot load from the bundle after Unload.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { cache.Clear(); }

        Object Make(string file, Type type)
        {
            return Assets.Make(cache, file, Path.GetExtension(file), () => files[file], type,
                (path, t) => LoadAsset(Path.GetFileName(path), t) ?? Resources.Load(path, t));
        }
    }

    /// <summary>
    /// Reads the plain prefab format: one node a line, two spaces per depth,
    /// `Name [(inactive)][: Component field=value ..., Component ...]`.
    /// </summary>
    static class PrefabLoader
    {
        internal static GameObject Parse(string text, Func<string, Type, Object> refs)
        {
            var stack = new List<GameObject>();
            var fields = new List<(GameObject node, Component comp, string field, string value)>();
            GameObject root = null;
            foreach (var raw in text.Replace("\r", "").Split('\n'))
            {
                if (raw.Trim().Length == 0) continue;
                int indent = raw.Length - raw.TrimStart(' ').Length, depth = indent / 2;
                string line = raw.Trim();
                int colon = IndexOutside(line, ':');
                string head = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                bool inactive = head.EndsWith("(inactive)");
                if (inactive) head = head.Substring(0, head.Length - "(inactive)".Length).Trim();
                var go = new GameObject(head, true) { selfActive = !inactive };
                if (depth == 0 || root == null) { root = root ?? go; stack.Clear(); }
                else
                {
                    var parent = stack[Math.Min(depth, stack.Count) - 1];
                    go._transform._parent = parent._transform;
                    parent._transform.children.Add(go._transform);
                }
                if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                if (colon < 0) continue;
                foreach (var part in Split(line.Substring(colon + 1), ','))
                {
                    var tokens = Split(part, ' ');
                    if (tokens.Count == 0) continue;
                    Type type = FindType(tokens[0]) ?? throw new Exception("prefab: unknown component " + tokens[0]);
                    Component c = go.AddInternal(type);
                    foreach (var tok in tokens.Skip(1))
                    {
                        int eq = tok.IndexOf('=');
                        if (eq > 0) fields.Add((go, c, tok.Substring(0, eq), tok.Substring(eq + 1)));
                    }
                }
            }
            foreach (var f in fields) Set(f.node, f.comp, f.field, f.value, refs);
            return root;
        }

        static int IndexOutside(string s, char ch, bool spaceAfter = false)
        {
            bool q = false; int depth = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"' && (i == 0 || s[i - 1] != '\\')) q = !q;
                else if (!q && c == '[') depth++;
                else if (!q && c == ']') depth--;
                else if (!q && depth == 0 && c == ch && (!spaceAfter || (i + 1 < s.Length && s[i + 1] == ' '))) return i;
            }
            return -1;
        }

        /// <summary>Splits on sep (components: ", ") outside quotes and brackets; drops empty pieces.</summary>
        internal static List<string> Split(string s, char sep)
        {
            var list = new List<string>();
            while (true)
            {
                int i = IndexOutside(s, sep, sep == ',');
                string piece = (i < 0 ? s : s.Substring(0, i)).Trim();
                if (piece.Length > 0) list.Add(piece);
                if (i < 0) return list;
                s = s.Substring(i + 1);
            }
        }

        static Dictionary<string, Type> typeCache;
        static Dictionary<string, Type> types { get { return typeCache ?? (typeCache = new Dictionary<string, Type>()); } }
        static bool scanned;
        /// <summary>A Component type by simple (or Outer.Inner) name; game types win over the stand-ins.</summary>
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t) && t != null) return t;
            t = Search(name);
            if (t == null && !scanned)
            {
                scanned = true;
                foreach (var dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                    try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); } catch (Exception) { }
                t = Search(name);
            }
            return types[name] = t;
        }

        static Type Search(string name)
        {
            Type found = null;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                foreach (var x in all)
                {
                    if (!typeof(Component).IsAssignableFrom(x) || x.IsAbstract) continue;
                    if (x.Name != name && (x.FullName ?? "").Replace('+', '.') != name && !(x.FullName ?? "").Replace('+', '.').EndsWith("." + name)) continue;
                    if (asm != typeof(Component).Assembly) return x;
                    found = found ?? x;
                }
            }
            return found;
        }

        static void Set(GameObject node, Component c, string name, string value, Func<string, Type, Object> refs)
        {
            for (var t = c.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var f = t.GetField(name, bf);
                if (f != null) { f.SetValue(c, Convert(value, f.FieldType, node, refs)); return; }
                var p = t.GetProperty(name, bf);
                if (p != null && p.GetSetMethod(true) != null) { p.GetSetMethod(true).Invoke(c, new[] { Convert(value, p.PropertyType, node, refs) }); return; }
            }
            throw new Exception("prefab: " + c.GetType().Name + " has no field " + name);
        }

        static float ParseFloat(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static object Convert(string v, Type t, GameObject node, Func<string, Type, Object> refs)
        {
            if (v == "null") return null;
            bool quoted = v.Length >= 2 && v[0] == '"' && v[v.Length - 1] == '"';
            if (t == typeof(string)) return quoted ? v.Substring(1, v.Length - 2).Replace("\\\"", "\"").Replace("\\n", "\n") : v;
            if (t.IsEnum) return Enum.Parse(t, v, true);
            if (t == typeof(bool)) return bool.Parse(v);
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(double.Parse(v, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Rect))
            {
                var n = v.Split(',').Select(ParseFloat).ToArray();
                float at(int i, float d) { return i < n.Length ? n[i] : d; }
                if (t == typeof(Vector2)) return new Vector2(at(0, 0), at(1, 0));
                if (t == typeof(Vector3)) return new Vector3(at(0, 0), at(1, 0), at(2, 0));
                if (t == typeof(Color)) return new Color(at(0, 0), at(1, 0), at(2, 0), at(3, 1));
                return new Rect(at(0, 0), at(1, 0), at(2, 0), at(3, 0));
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                string inner = v.StartsWith("[") && v.EndsWith("]") ? v.Substring(1, v.Length - 2) : v;
                var items = Split(inner, ';').Select(x => Convert(x, et, node, refs)).ToList();
                if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var target = Node(node, v);
                if (target != null) return t == typeof(GameObject) ? target : (object)target.GetComponent(t);
            }
            if (typeof(Object).IsAssignableFrom(t)) return refs(v, t) ?? throw new Exception("prefab: cannot find " + v + " as " + t.Name);
            throw new Exception("prefab: cannot set a " + t.Name + " from " + v);
        }

        /// <summary>A node by a path relative to `from` (`.`, `..`, `Child/Sub`).</summary>
        static GameObject Node(GameObject from, string path)
        {
            Transform t = from._transform;
            foreach (var part in path.Split('/'))
            {
                if (part == "." || part.Length == 0) continue;
                t = part == ".." ? t._parent : t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t.go;
        }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>A folder of sprites; GetSprite finds one by file name.</summary>
    public class SpriteAtlas : Object
    {
        readonly List<Sprite> sprites;
        internal SpriteAtlas(IEnumerable<Sprite> sprites) { this.sprites = sprites.Where(s => s != null).ToList(); }
        /// <summary>
        /// Returns the atlas's own sprite, so each call with the same name gives the same object;
        /// Unity returns a new clone of the matching sprite each time.
        /// </summary>
        public Sprite GetSprite(string name) { return sprites.FirstOrDefault(s => s.name == name); }
    }
}
