// Stand-in for the Unity engine (headless, deterministic): Material, Shader, Mesh, textures (PNG encoding), renderers, particle systems and Camera (plain state and projection maths).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, object> s_globals = new Dictionary<string, object>();
        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public static Shader Find(string name)
        {
            // An unknown name makes and keeps a new Shader here, so Find never returns null, where
            // Unity returns null for a shader it cannot find.
            if (!s_shaders.TryGetValue(name, out var s)) s_shaders[name] = s = new Shader { name = name };
            return s;
        }
        public static void SetGlobalVector(string name, Vector4 value) => s_globals[name] = value;
        public static Vector4 GetGlobalVector(string name) => s_globals.TryGetValue(name, out var v) ? (Vector4)v : Vector4.zero;
    }

    /// <summary>Named shader properties as plain values.</summary>
    public class Material : Object
    {
        Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            m_props = new Dictionary<string, object>(source.m_props);
        }
        internal Material() { }
        internal override Object CloneAsset() => new Material(this);

        T Get<T>(string key, T def) => m_props.TryGetValue(key, out var v) && v is T t ? t : def;
        public void SetFloat(string name, float value) => m_props[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetTextureScale(string name, Vector2 value) => m_props[name + "_ST.scale"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST.scale", Vector2.one);
        public void SetTextureOffset(string name, Vector2 value) => m_props[name + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", Vector2.zero);

        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
    }

    public sealed class Mesh : Object { }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Texture : Object
    {
        internal int m_width, m_height;
        public int width => m_width;
        public int height => m_height;
    }

    /// <summary>Pixels in memory (bottom row first, as Unity); ReadPixels reads a blank black screen.</summary>
    public sealed class Texture2D : Texture
    {
        readonly TextureFormat m_format;
        byte[] m_rgba;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored and only one level of pixels is ever kept, where Unity allocates mip
        /// levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            m_width = width; m_height = height; m_format = format;
        }
        public TextureFormat format => m_format;
        byte[] Pixels => m_rgba ??= new byte[m_width * m_height * 4];

        void SetPixel(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
            int i = (y * m_width + x) * 4;
            Pixels[i] = To8(c.r); Pixels[i + 1] = To8(c.g); Pixels[i + 2] = To8(c.b); Pixels[i + 3] = To8(c.a);
        }
        static byte To8(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);

        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }
        /// <summary>
        /// Apply does nothing here, where Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>A real PNG: RGB for RGB24 textures, RGBA otherwise.</summary>
        public byte[] EncodeToPNG()
        {
            bool alpha = m_format != TextureFormat.RGB24;
            int bpp = alpha ? 4 : 3;
            var raw = new byte[(m_width * bpp + 1) * m_height];
            int o = 0;
            for (int y = m_height - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < m_width; x++)
                {
                    int i = (y * m_width + x) * 4;
                    for (int k = 0; k < bpp; k++) raw[o++] = Pixels[i + k];
                }
            }
            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);
                compressed = ms.ToArray();
            }
            using var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)m_width); WriteBE(ihdr, 4, (uint)m_height);
            ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", compressed);
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteBE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(head, 4, 4, 0xFFFFFFFF);
            crc = Crc(data, 0, data.Length, crc) ^ 0xFFFFFFFF;
            var tail = new byte[4];
            WriteBE(tail, 0, crc);
            s.Write(tail, 0, 4);
        }
        static uint[] s_crcTable;
        static uint Crc(byte[] b, int off, int len, uint crc)
        {
            if (s_crcTable == null)
            {
                s_crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    s_crcTable[n] = c;
                }
            }
            for (int i = off; i < off + len; i++) crc = s_crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }

    public sealed class RenderTexture : Texture
    {
        public int depth;
        public RenderTextureFormat format;
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_width = width; m_height = height; this.depth = depth; this.format = format;
        }
        [NonSerialized] bool m_created;
        public bool isPowerOfTwo;
        public bool useMipMap;
        public bool IsCreated() => m_created;
        public void Release() => m_created = false;
    }

    /// <summary>Renderers hand out a blank Material on first use when none is set; .material makes a per-renderer copy as Unity does.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        Material m_shared;
        [NonSerialized] bool m_instanced;

        public Material sharedMaterial
        {
            get => m_shared ??= new Material { name = "Default-Material" };
            set { m_shared = value; m_instanced = false; }
        }
        public Material material
        {
            get
            {
                if (!m_instanced)
                {
                    var src = sharedMaterial;
                    m_shared = new Material(src) { name = src.name + " (Instance)" };
                    m_instanced = true;
                }
                return m_shared;
            }
            set { m_shared = value; m_instanced = true; }
        }
        /// <summary>
        /// Only one material is kept here: the getter returns a one-element array and the setter
        /// uses the first element alone, where Unity keeps one material per slot.
        /// </summary>
        public Material[] materials { get => new[] { material }; set { if (value != null && value.Length > 0) material = value[0]; } }
    }

    public class MeshRenderer : Renderer { }


    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[2];
        public float startWidth = 1f, endWidth = 1f;
        public void SetPosition(int index, Vector3 position)
        {
            // An index past the end grows the array here and a negative index is silently ignored,
            // where Unity logs an error for an index outside positionCount.
            if (index >= m_positions.Length) Array.Resize(ref m_positions, index + 1);
            if (index >= 0) m_positions[index] = position;
        }
        [Obsolete] public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }


    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh;
    }

    /// <summary>Plain state: playing or not (children follow, as Unity's default withChildren).</summary>
    public sealed class ParticleSystem : Component
    {
        [NonSerialized] bool m_playing;
        public float startDelay, startLifetime = 5f, startSize = 1f, startRotation;
        public bool isPlaying => m_playing;
        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.m_playing = true; }
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.m_playing = false; }
        /// <summary>
        /// Clear does nothing here, where Unity removes the live particles; this class never
        /// creates any.
        /// </summary>
        public void Clear() { }
    }

    /// <summary>Camera maths: perspective (fieldOfView) or orthographic (orthographicSize), over the screen or its target texture.</summary>
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (var c in Engine.Live<Camera>())
                    if (c.m_enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
        /// <summary>
        /// ResetAspect does nothing here and aspect has no setter: it always follows the pixel
        /// size, where Unity lets aspect be overridden until ResetAspect is called.
        /// </summary>
        public void ResetAspect() { }

        // Half the view's height at distance 1 (perspective) or at any distance (orthographic).
        float HalfHeight(float z) => orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(d.z);
            if (Math.Abs(h) < 1e-9f) return new Vector3(0.5f, 0.5f, d.z);
            return new Vector3(0.5f + d.x / (2 * h * aspect), 0.5f + d.y / (2 * h), d.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            var d = new Vector3((v.x - 0.5f) * 2 * h * aspect, (v.y - 0.5f) * 2 * h, v.z);
            return transform.position + transform.rotation * d;
        }
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
    }
}
