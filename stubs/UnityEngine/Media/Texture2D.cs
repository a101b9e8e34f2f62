// Stand-in for UnityEngine.Texture2D and UnityEngine.TextureFormat (Unity engine): real pixels in
// memory (SetPixel, GetPixels32/SetPixels32, ReadPixels from the active RenderTexture or the
// blank screen), LoadImage through StbImageSharp and EncodeToPNG through StbImageWriteSharp.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
            Fill(new Color(1f, 1f, 1f, 1f));
        }

        int Index(int x, int y)
        {
            // Unity's default wrap mode is Repeat: coordinates outside the texture wrap around.
            x %= pixelWidth; if (x < 0) x += pixelWidth;
            y %= pixelHeight; if (y < 0) y += pixelHeight;
            return (y * pixelWidth + x) * 4;
        }

        void Put(int i, Color c)
        {
            rgba[i] = ToByte(c.r); rgba[i + 1] = ToByte(c.g); rgba[i + 2] = ToByte(c.b);
            rgba[i + 3] = format == TextureFormat.RGB24 ? (byte)255 : ToByte(c.a);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (pixelWidth == 0 || pixelHeight == 0) return;
            Put(Index(x, y), color);
        }

        public Color32[] GetPixels32()
        {
            var result = new Color32[pixelWidth * pixelHeight];
            for (int i = 0; i < result.Length; i++)
                result[i] = new Color32(rgba[i * 4], rgba[i * 4 + 1], rgba[i * 4 + 2], rgba[i * 4 + 3]);
            return result;
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < pixelWidth * pixelHeight)
                throw new ArgumentException("Texture2D.SetPixels32: array size does not match the texture");
            for (int i = 0; i < pixelWidth * pixelHeight; i++)
            {
                var c = colors[i];
                rgba[i * 4] = c.r; rgba[i * 4 + 1] = c.g; rgba[i * 4 + 2] = c.b;
                rgba[i * 4 + 3] = format == TextureFormat.RGB24 ? (byte)255 : c.a;
            }
        }

        // The pixels live in memory already; nothing to upload.
        public void Apply() { }

        // Copies the rectangle source (bottom-left origin) of RenderTexture.active, or of the blank
        // screen when none is active, into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            ReadPixels(source, destX, destY, true);
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            var from = RenderTexture.active;
            int fw = from != null ? from.pixelWidth : Screen.width, fh = from != null ? from.pixelHeight : Screen.height;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int fx = sx + x, fy = sy + y, tx = destX + x, ty = destY + y;
                    if (fx < 0 || fy < 0 || fx >= fw || fy >= fh) continue;
                    if (tx < 0 || ty < 0 || tx >= pixelWidth || ty >= pixelHeight) continue;
                    int fi = (fy * fw + fx) * 4, ti = (ty * pixelWidth + tx) * 4;
                    // The screen shows nothing drawn: opaque black.
                    Put(ti, from == null ? new Color(0f, 0f, 0f, 1f)
                        : new Color(from.rgba[fi] / 255f, from.rgba[fi + 1] / 255f, from.rgba[fi + 2] / 255f, from.rgba[fi + 3] / 255f));
                }
        }

        // Decodes PNG or JPG bytes into this texture, which takes the image's size (PNG gives
        // ARGB32, JPG RGB24 as in Unity). False when the bytes are no image.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            StbImageSharp.ImageResult image;
            try { image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (image == null || image.Data == null) return false;
            bool jpg = data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8;
            format = jpg ? TextureFormat.RGB24 : TextureFormat.ARGB32;
            Allocate(image.Width, image.Height);
            int row = image.Width * 4;
            for (int y = 0; y < image.Height; y++)   // the file's top row becomes row height-1
                Buffer.BlockCopy(image.Data, (image.Height - 1 - y) * row, rgba, y * row, row);
            return true;
        }

        public byte[] EncodeToPNG()
        {
            int row = pixelWidth * 4;
            var topDown = new byte[rgba.Length];
            for (int y = 0; y < pixelHeight; y++)
                Buffer.BlockCopy(rgba, (pixelHeight - 1 - y) * row, topDown, y * row, row);
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(topDown, pixelWidth, pixelHeight, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }
    }
}
