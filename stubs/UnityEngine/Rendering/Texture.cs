// Stands in for the Unity engine (Texture, Texture2D, RenderTexture, Sprite): plain stand-in, see README.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>Base of images: a size and sampling settings.</summary>
    public class Texture : Object
    {
        internal int w;
        internal int h;

        /// <summary>Pixels, bottom row first, as Unity keeps them.</summary>
        internal Color[] pixels = new Color[0];

        /// <summary>Width in pixels; setting it makes a new blank image (as for a render texture).</summary>
        public int width
        {
            get { return w; }
            set { Allocate(value, h); }
        }

        public int height
        {
            get { return h; }
            set { Allocate(w, value); }
        }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public TextureWrapMode wrapMode { get; set; }

        public int anisoLevel { get; set; } = 1;

        internal void Allocate(int width, int height)
        {
            w = width;
            h = height;
            pixels = new Color[Math.Max(0, width * height)];
        }

        /// <summary>Copies another image's pixels, scaled to this size (nearest pixel).</summary>
        internal void CopyScaled(Texture src)
        {
            if (src == null || src.w == 0 || src.h == 0)
            {
                return;
            }
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    pixels[y * w + x] = src.pixels[(y * src.h / h) * src.w + x * src.w / w];
                }
            }
        }
    }

    /// <summary>
    /// An image in memory: pixel access, PNG/JPG load and save (StbImageSharp/StbImageWriteSharp).
    /// </summary>
    public class Texture2D : Texture
    {
        private TextureFormat fmt;

        private Texture2D()
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // mipChain is ignored, so only the full-size level is stored and GetRawTextureData
            // returns width × height pixels; in Unity a texture made with a mip chain also holds
            // every smaller level.
            fmt = textureFormat;
            Allocate(width, height);
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain)
        {
        }

        public TextureFormat format
        {
            get { return fmt; }
        }

        public Color GetPixel(int x, int y)
        {
            // Coordinates are always clamped to the edge here, whatever wrapMode says, while Unity
            // repeats them when the wrap mode is Repeat.
            x = Mathf.Clamp(x, 0, w - 1);
            y = Mathf.Clamp(y, 0, h - 1);
            return pixels[y * w + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h)
            {
                pixels[y * w + x] = color;
            }
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                Array.Copy(pixels, (y + j) * w + x, r, j * blockWidth, blockWidth);
            }
            return r;
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
            {
                Array.Copy(colors, j * blockWidth, pixels, (y + j) * w + x, blockWidth);
            }
        }

        public Color32[] GetPixels32()
        {
            Color32[] r = new Color32[pixels.Length];
            for (int i = 0; i < r.Length; i++)
            {
                r[i] = pixels[i];
            }
            return r;
        }

        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < colors.Length && i < pixels.Length; i++)
            {
                pixels[i] = colors[i];
            }
        }

        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
                }
            }
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        /// <summary>
        /// Pixels are read straight from the array, so there is nothing to upload;
        /// makeNoLongerReadable is ignored and GetPixels keeps working, unlike Unity, where the
        /// texture stops being readable.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        /// <summary>Reads a PNG or JPG; the texture takes its size.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try
            {
                img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            // fmt is left as given at construction, so GetRawTextureData afterwards still uses
            // that layout; Unity switches the texture's format to match the loaded image.
            Allocate(img.Width, img.Height);
            for (int y = 0; y < h; y++)
            {
                int src = (h - 1 - y) * w * 4;
                for (int x = 0; x < w; x++)
                {
                    int i = src + x * 4;
                    pixels[y * w + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            }
            return true;
        }

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            return LoadImage(data);
        }

        private byte[] TopDownRgba()
        {
            byte[] d = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[y * w + x];
                    int i = ((h - 1 - y) * w + x) * 4;
                    d[i] = c.r;
                    d[i + 1] = c.g;
                    d[i + 2] = c.b;
                    d[i + 3] = c.a;
                }
            }
            return d;
        }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new ImageWriter().WritePng(TopDownRgba(), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }

        public byte[] EncodeToJPG()
        {
            return EncodeToJPG(75);
        }

        public byte[] EncodeToJPG(int quality)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new ImageWriter().WriteJpg(TopDownRgba(), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
                return ms.ToArray();
            }
        }

        /// <summary>Copies a block of RenderTexture.active into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x;
                    int sy = (int)source.y + y;
                    // With no active render texture every pixel reads as black here, whereas Unity
                    // reads from the screen.
                    Color c = rt != null && sx < rt.w && sy < rt.h && sx >= 0 && sy >= 0 ? rt.pixels[sy * rt.w + sx] : Color.black;
                    SetPixel(destX + x, destY + y, c);
                }
            }
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            ReadPixels(source, destX, destY);
        }

        private int BytesPerPixel
        {
            get { return fmt == TextureFormat.RGB24 ? 3 : fmt == TextureFormat.RGBAHalf ? 8 : 4; }
        }

        /// <summary>The pixels as bytes in the texture's format.</summary>
        public byte[] GetRawTextureData()
        {
            int bpp = BytesPerPixel;
            byte[] d = new byte[pixels.Length * bpp];
            for (int i = 0; i < pixels.Length; i++)
            {
                Color c = pixels[i];
                if (fmt == TextureFormat.RGBAHalf)
                {
                    BitConverter.TryWriteBytes(new Span<byte>(d, i * 8, 2), (Half)c.r);
                    BitConverter.TryWriteBytes(new Span<byte>(d, i * 8 + 2, 2), (Half)c.g);
                    BitConverter.TryWriteBytes(new Span<byte>(d, i * 8 + 4, 2), (Half)c.b);
                    BitConverter.TryWriteBytes(new Span<byte>(d, i * 8 + 6, 2), (Half)c.a);
                    continue;
                }
                Color32 c32 = c;
                byte[] order = fmt == TextureFormat.ARGB32 ? new[] { c32.a, c32.r, c32.g, c32.b } : new[] { c32.r, c32.g, c32.b, c32.a };
                Array.Copy(order, 0, d, i * bpp, bpp);
            }
            return d;
        }

        public void LoadRawTextureData(byte[] data)
        {
            int bpp = BytesPerPixel;
            for (int i = 0; i < pixels.Length && (i + 1) * bpp <= data.Length; i++)
            {
                int o = i * bpp;
                if (fmt == TextureFormat.RGBAHalf)
                {
                    pixels[i] = new Color((float)BitConverter.ToHalf(data, o), (float)BitConverter.ToHalf(data, o + 2), (float)BitConverter.ToHalf(data, o + 4), (float)BitConverter.ToHalf(data, o + 6));
                }
                else if (fmt == TextureFormat.ARGB32)
                {
                    pixels[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]);
                }
                else
                {
                    pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], bpp == 4 ? data[o + 3] : (byte)255);
                }
            }
        }

    }

    /// <summary>
    /// An image that cameras would draw into; here it holds what Graphics.Blit copies into it
    /// or the camera's clear color.
    /// </summary>
    public class RenderTexture : Texture
    {
        private static readonly System.Collections.Generic.List<RenderTexture> pool = new System.Collections.Generic.List<RenderTexture>();

        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.depth = depth;
            this.format = format;
            Allocate(width, height);
        }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return GetTemporary(width, height, depthBuffer, RenderTextureFormat.ARGB32);
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            // Reuse matches only width, height and format and ignores depthBuffer, so a pooled
            // texture may come back with another depth; Unity also matches the depth buffer.
            RenderTexture rt = pool.Find(r => r.w == width && r.h == height && r.format == format);
            if (rt != null)
            {
                pool.Remove(rt);
                return rt;
            }
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !pool.Contains(temp))
            {
                // Released textures stay in the pool for good here, while Unity destroys
                // temporaries that go unused for a few frames.
                pool.Add(temp);
            }
        }

        internal void Fill(Color c)
        {
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = c;
            }
        }
    }

    /// <summary>A part of a texture used as a 2D picture.</summary>
    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Rect textureRect
        {
            get { return rect; }
        }

        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.name = texture != null ? texture.name : "";
            return s;
        }
    }
}
