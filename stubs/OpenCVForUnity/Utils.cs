// Stand-in for OpenCV for Unity's Utils (old single-namespace OpenCVForUnity API): copies between a
// Unity Texture2D and a Mat. Unity's pixel rows run from the bottom, a Mat's from the top, so rows
// are flipped both ways. The Mat must be 8-bit with 1 (gray), 3 (RGB) or 4 (RGBA) channels and the
// texture's size.
using System;
using UnityEngine;

namespace OpenCVForUnity
{
    public class Utils
    {
        public static void texture2DToMat(Texture2D texture2D, Mat mat)
        {
            if (texture2D == null)
                throw new ArgumentNullException(nameof(texture2D));
            if (mat == null)
                throw new ArgumentNullException(nameof(mat));
            CheckSize(texture2D, mat);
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
                    if (channels == 1)
                    {
                        mat.data[at] = Imgproc.GrayOf8U(p.r, p.g, p.b);
                        continue;
                    }
                    mat.data[at] = p.r;
                    mat.data[at + 1] = p.g;
                    mat.data[at + 2] = p.b;
                    if (channels == 4)
                        mat.data[at + 3] = p.a;
                }
            }
        }

        public static void matToTexture2D(Mat mat, Texture2D texture2D)
        {
            if (mat == null)
                throw new ArgumentNullException(nameof(mat));
            if (texture2D == null)
                throw new ArgumentNullException(nameof(texture2D));
            CheckSize(texture2D, mat);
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
                    byte a = channels == 4 ? (byte)mat.data[at + 3] : (byte)255;
                    pixels[y * width + x] = new Color32(r, g, b, a);
                }
            }
            texture2D.SetPixels32(pixels);
            texture2D.Apply();
        }

        private static void CheckSize(Texture2D texture2D, Mat mat)
        {
            if (mat.depth() != CvType.CV_8U || mat.channels() == 2)
                throw new ArgumentException("The Mat must be of type CV_8UC4 (RGBA), CV_8UC3 (RGB) or CV_8UC1 (GRAY)");
            if (mat.cols() != texture2D.width || mat.rows() != texture2D.height)
                throw new ArgumentException("The Mat and the Texture2D must have the same width and height");
        }
    }
}
