// Stand-in for OpenCV for Unity's Utils (old single-namespace OpenCVForUnity API): copies between a
// Unity Texture2D and a Mat. Unity's pixel rows run from the bottom, a Mat's from the top, so rows
// are flipped both ways. The Mat is 8-bit with 3 (RGB) channels, or 1 (gray) into a texture, and
// the texture's size.
using UnityEngine;

namespace OpenCVForUnity
{
    public class Utils
    {
        public static void texture2DToMat(Texture2D texture2D, Mat mat)
        {
            int channels = mat.channels();
            int width = texture2D.width;
            int height = texture2D.height;
            Color32[] pixels = texture2D.GetPixels32();
            for (int row = 0; row < height; row++)
            {
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    Color32 p = pixels[y * width + x];
                    int at = (row * width + x) * channels;
                    mat.data[at] = p.r;
                    mat.data[at + 1] = p.g;
                    mat.data[at + 2] = p.b;
                }
            }
        }

        public static void matToTexture2D(Mat mat, Texture2D texture2D)
        {
            int channels = mat.channels();
            int width = texture2D.width;
            int height = texture2D.height;
            var pixels = new Color32[width * height];
            for (int row = 0; row < height; row++)
            {
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    int at = (row * width + x) * channels;
                    byte r = (byte)mat.data[at];
                    if (channels == 1)
                    {
                        pixels[y * width + x] = new Color32(r, r, r, 255);
                        continue;
                    }
                    byte g = (byte)mat.data[at + 1];
                    byte b = (byte)mat.data[at + 2];
                    pixels[y * width + x] = new Color32(r, g, b, 255);
                }
            }
            texture2D.SetPixels32(pixels);
            texture2D.Apply();
        }
    }
}
