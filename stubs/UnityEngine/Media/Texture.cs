// Stand-in for UnityEngine.Texture (Unity engine): base of Texture2D and RenderTexture. Nothing is
// drawn; a texture keeps its pixels in memory as RGBA bytes, row 0 at the bottom as in Unity.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int pixelWidth, pixelHeight;
        internal byte[] rgba = new byte[0];     // pixelWidth * pixelHeight * 4, bottom row first

        public virtual int width { get { return pixelWidth; } }
        public virtual int height { get { return pixelHeight; } }

        internal void Allocate(int w, int h)
        {
            pixelWidth = w < 0 ? 0 : w;
            pixelHeight = h < 0 ? 0 : h;
            rgba = new byte[pixelWidth * pixelHeight * 4];
        }

        // Paints every pixel one colour (a camera clearing its target, a blank placeholder).
        internal void Fill(Color c)
        {
            byte r = ToByte(c.r), g = ToByte(c.g), b = ToByte(c.b), a = ToByte(c.a);
            for (int i = 0; i < rgba.Length; i += 4) { rgba[i] = r; rgba[i + 1] = g; rgba[i + 2] = b; rgba[i + 3] = a; }
        }

        internal static byte ToByte(float v)
        {
            if (v <= 0f) return 0;
            if (v >= 1f) return 255;
            return (byte)(v * 255f + 0.5f);
        }
    }
}
