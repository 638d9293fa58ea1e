// Stand-in for UnityEngine's rendering module: Camera, renderers, Material, textures, Graphics.Blit and Sprite.
// Nothing is drawn: members hold their values, cameras project points with their real formulas, textures keep blank pixels.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f;
        public bool orthographic;
        public RenderTexture targetTexture;

        /// <summary>Nothing is drawn: the target keeps its pixels.</summary>
        public void Render() { }

        /// <summary>The first enabled camera tagged MainCamera, as the engine answers it.</summary>
        public static Camera main { get { foreach (var c in FindObjectsOfType<Camera>()) if (c.CompareTag("MainCamera")) return c; return null; } }

        float Aspect => Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;

        // Half extents of the view at depth z (perspective) or of the whole view (orthographic).
        Vector2 HalfView(float z)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(h * Aspect, h);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var h = HalfView(p.z);
            var local = new Vector3((p.x / Screen.width * 2f - 1f) * h.x, (p.y / Screen.height * 2f - 1f) * h.y, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            var h = HalfView(v.z);
            return new Vector3((v.x / h.x + 1f) * 0.5f * Screen.width, (v.y / h.y + 1f) * 0.5f * Screen.height, v.z);
        }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public Material sharedMaterial { get => shared.Length > 0 ? shared[0] : null; set { shared = new[] { value }; instanced = false; } }
        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = (Material[])(value ?? new Material[0]).Clone(); instanced = false; } }

        /// <summary>The renderer's own copy of its material, made on first use as the engine does.</summary>
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    for (int i = 0; i < shared.Length; i++)
                        if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                    instanced = true;
                }
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class Material : Object
    {
        struct Prop { public string key; public Color value; }
        // A list of plain entries so that Instantiate copies it.
        List<Prop> props = new List<Prop>();

        public Material() { }
        public Material(Material source) { name = source.name; props = new List<Prop>(source.props); }

        /// <summary>The colour set under that name; white when none was set.</summary>
        public Color GetColor(string name) { foreach (var p in props) if (p.key == name) return p.value; return Color.white; }
        public void SetColor(string name, Color value) { props.RemoveAll(p => p.key == name); props.Add(new Prop { key = name, value = value }); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;
    }

    public class Texture2D : Texture
    {
        TextureFormat format = TextureFormat.RGBA32;
        Color32[] pixels = new Color32[0];

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The mipChain argument is ignored, so only the top level is kept; in Unity, true gives
        /// the texture mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { format = textureFormat; Resize(width, height); }

        void Resize(int w, int h) { width = w; height = h; pixels = new Color32[Math.Max(0, w * h)]; }

        internal Color32 Pixel(int x, int y) => x >= 0 && y >= 0 && x < width && y < height ? pixels[y * width + x] : default;

        /// <summary>
        /// Does nothing here, since the pixel array is the only copy; in Unity, Apply uploads the
        /// changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>Copies the given rectangle of RenderTexture.active into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            // With no active RenderTexture nothing is read in this stub, while Unity reads from
            // the screen in that case.
            if (rt == null) return;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int tx = destX + x, ty = destY + y;
                    if (tx < width && ty < height) pixels[ty * width + tx] = rt.Pixel((int)source.x + x, (int)source.y + y);
                }
        }

        int BytesPerPixel => format == TextureFormat.RGB24 ? 3 : 4;

        public byte[] GetRawTextureData()
        {
            int bpp = BytesPerPixel;
            var data = new byte[pixels.Length * bpp];
            for (int i = 0; i < pixels.Length; i++)
            {
                var c = pixels[i];
                var px = bpp == 3 ? new[] { c.r, c.g, c.b } : format == TextureFormat.ARGB32 ? new[] { c.a, c.r, c.g, c.b } : new[] { c.r, c.g, c.b, c.a };
                px.CopyTo(data, i * bpp);
            }
            return data;
        }

        public void LoadRawTextureData(byte[] data)
        {
            int bpp = BytesPerPixel;
            if (data == null || data.Length < pixels.Length * bpp) throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int i = 0, o = 0; i < pixels.Length; i++, o += bpp)
                pixels[i] = bpp == 3 ? new Color32(data[o], data[o + 1], data[o + 2], 255)
                    : format == TextureFormat.ARGB32 ? new Color32(data[o + 1], data[o + 2], data[o + 3], data[o])
                    : new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]);
        }

        /// <summary>Takes the size of a PNG or JPEG image; its pixels are not decoded and stay blank.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                Resize(BigEndian(data, 16), BigEndian(data, 20));
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) return false;
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xC3) { Resize(data[i + 7] << 8 | data[i + 8], data[i + 5] << 8 | data[i + 6]); return true; }
                    i += 2 + (data[i + 2] << 8 | data[i + 3]);
                }
            return false;
        }
        static int BigEndian(byte[] d, int o) => d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3];
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        Color32[] pixels;

        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; pixels = new Color32[width * height]; }

        internal Color32 Pixel(int x, int y) => pixels != null && x >= 0 && y >= 0 && x < width && y < height ? pixels[y * width + x] : default;

        internal void SetPixel(int x, int y, Color32 c) { if (pixels != null && x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
    }

    public static class Graphics
    {
        /// <summary>Copies the source's pixels into dest, scaled to its size (nearest pixel).</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            // A null dest makes no copy here, while Unity then blits to the screen.
            if (source == null || dest == null || source.width <= 0 || source.height <= 0) return;
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                {
                    int sx = x * source.width / dest.width, sy = y * source.height / dest.height;
                    dest.SetPixel(x, y, source is Texture2D t ? t.Pixel(sx, sy) : source is RenderTexture r ? r.Pixel(sx, sy) : default);
                }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;

        public Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }
}
