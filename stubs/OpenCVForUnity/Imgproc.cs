// Stand-in for OpenCV for Unity's Imgproc (old single-namespace OpenCVForUnity API): the Gabor
// kernel, 2-D filtering (correlation with a kernel, reflected borders) and RGB(A) to gray.
using System;

namespace OpenCVForUnity
{
    public class Imgproc
    {
        public const int COLOR_RGBA2GRAY = 11;

        /// <summary>
        /// Gabor kernel of ksize: exp(-(x'^2 + gamma^2 y'^2) / (2 sigma^2)) * cos(2 pi x' / lambd + psi),
        /// with x' = x cos(theta) + y sin(theta), y' = -x sin(theta) + y cos(theta), for x in
        /// [-width/2, width/2] and y in [-height/2, height/2], stored with both axes reversed.
        /// </summary>
        public static Mat getGaborKernel(Size ksize, double sigma, double theta, double lambd, double gamma, double psi, int ktype)
        {
            double sigmaX = sigma, sigmaY = sigma / gamma;
            double c = Math.Cos(theta), s = Math.Sin(theta);
            int xmax = (int)ksize.width / 2, ymax = (int)ksize.height / 2;
            double ex = -0.5 / (sigmaX * sigmaX);
            double ey = -0.5 / (sigmaY * sigmaY);
            double cscale = 2 * Math.PI / lambd;
            var kernel = new Mat(2 * ymax + 1, 2 * xmax + 1, ktype);
            for (int y = -ymax; y <= ymax; y++)
            {
                for (int x = -xmax; x <= xmax; x++)
                {
                    double xr = x * c + y * s;
                    double yr = -x * s + y * c;
                    double v = Math.Exp(ex * xr * xr + ey * yr * yr) * Math.Cos(cscale * xr + psi);
                    kernel.put(ymax - y, xmax - x, 0, v);
                }
            }
            return kernel;
        }

        /// <summary>
        /// dst(x, y) = sum over the kernel of kernel(i, j) * src(x + j - ax, y + i - ay) per channel,
        /// with the anchor (ax, ay) at the kernel centre and borders reflected without repeating the
        /// edge (gfedcb|abcdefgh|gfedcba). ddepth &lt; 0 keeps src's depth; dst is reallocated to
        /// src's size and channel count.
        /// </summary>
        public static void filter2D(Mat src, Mat dst, int ddepth, Mat kernel)
        {
            int rows = src.rows(), cols = src.cols(), channels = src.channels();
            int depth = ddepth < 0 ? src.depth() : ddepth;
            int kRows = kernel.rows(), kCols = kernel.cols();
            int ay = kRows / 2, ax = kCols / 2;
            var k = new float[kRows * kCols];
            for (int i = 0; i < kRows; i++)
                for (int j = 0; j < kCols; j++)
                    k[i * kCols + j] = kernel.get(i, j, 0);

            var result = new float[rows * cols * channels];
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < cols; x++)
                {
                    int at = (y * cols + x) * channels;
                    for (int i = 0; i < kRows; i++)
                    {
                        int sy = Reflect101(y + i - ay, rows);
                        for (int j = 0; j < kCols; j++)
                        {
                            int from = (sy * cols + Reflect101(x + j - ax, cols)) * channels;
                            float w = k[i * kCols + j];
                            for (int ch = 0; ch < channels; ch++)
                                result[at + ch] += w * src.data[from + ch];
                        }
                    }
                }
            }

            dst.create(rows, cols, CvType.makeType(depth, channels));
            for (int n = 0; n < result.Length; n++)
                dst.data[n] = Mat.Saturate(depth, result[n]);
        }

        /// <summary>8-bit gray = 0.299 R + 0.587 G + 0.114 B from RGB(A); dst gets one channel.</summary>
        public static void cvtColor(Mat src, Mat dst, int code)
        {
            int channels = src.channels();
            int rows = src.rows(), cols = src.cols();
            dst.create(rows, cols, CvType.makeType(src.depth(), 1));
            for (int n = 0; n < rows * cols; n++)
            {
                dst.data[n] = GrayOf8U((int)src.data[n * channels], (int)src.data[n * channels + 1], (int)src.data[n * channels + 2]);
            }
        }

        /// <summary>8-bit gray in 14-bit fixed point (the weights 0.299, 0.587, 0.114 scaled by 2^14), rounded.</summary>
        private static int GrayOf8U(int r, int g, int b)
        {
            return (r * 4899 + g * 9617 + b * 1868 + (1 << 13)) >> 14;
        }

        private static int Reflect101(int p, int length)
        {
            if (length == 1)
                return 0;
            while (p < 0 || p >= length)
                p = p < 0 ? -p : 2 * length - 2 - p;
            return p;
        }
    }
}
