// Stand-in for OpenCV for Unity's Imgproc (old single-namespace OpenCVForUnity API): the Gabor
// kernel, 2-D filtering (correlation with a kernel, reflected borders) and RGB(A) to gray.
using System;
using System.Numerics;
using System.Threading.Tasks;

namespace OpenCVForUnity
{
    public class Imgproc
    {
        public const int COLOR_RGBA2GRAY = 11;

        // Kernel rim entries are left out of filter2D while their summed magnitude times the
        // largest input value stays below this, i.e. they cannot move a result by 1/1000 of a gray
        // level. A Gabor kernel as large as the picture is almost all such rim, and skipping it
        // keeps filtering a picture to a fraction of a second.
        private const double NegligibleContribution = 1e-3;

        /// <summary>
        /// Gabor kernel: exp(-(x'^2 + gamma^2 y'^2) / (2 sigma^2)) * cos(2 pi x' / lambd + psi), with
        /// x' = x cos(theta) + y sin(theta), y' = -x sin(theta) + y cos(theta), for x in
        /// [-width/2, width/2] and y in [-height/2, height/2], stored with both axes reversed.
        /// </summary>
        public static Mat getGaborKernel(Size ksize, double sigma, double theta, double lambd, double gamma, double psi, int ktype)
        {
            if (ksize == null)
                throw new ArgumentNullException(nameof(ksize));
            if (ktype != CvType.CV_32F)
                throw new ArgumentException("getGaborKernel: ktype must be CV_32F");
            double sigmaX = sigma, sigmaY = sigma / gamma;
            double c = Math.Cos(theta), s = Math.Sin(theta);
            int xmax, ymax;
            if (ksize.width > 0 && ksize.height > 0)
            {
                xmax = (int)ksize.width / 2;
                ymax = (int)ksize.height / 2;
            }
            else
            {
                const double nstds = 3;
                xmax = (int)Math.Round(Math.Max(Math.Abs(nstds * sigmaX * c), Math.Abs(nstds * sigmaY * s)));
                ymax = (int)Math.Round(Math.Max(Math.Abs(nstds * sigmaX * s), Math.Abs(nstds * sigmaY * c)));
            }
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
            if (src == null)
                throw new ArgumentNullException(nameof(src));
            if (dst == null)
                throw new ArgumentNullException(nameof(dst));
            if (kernel == null)
                throw new ArgumentNullException(nameof(kernel));
            if (kernel.channels() != 1)
                throw new ArgumentException("filter2D: the kernel must have one channel");
            int rows = src.rows(), cols = src.cols(), channels = src.channels();
            int depth = ddepth < 0 ? src.depth() : ddepth;

            int kRows = kernel.rows(), kCols = kernel.cols();
            int ay = kRows / 2, ax = kCols / 2;

            float maxAbs = 0;
            foreach (float v in src.data)
                maxAbs = Math.Max(maxAbs, Math.Abs(v));
            int top = 0, bottom = kRows - 1, left = 0, right = kCols - 1;
            TrimKernel(kernel, maxAbs, ay, ax, ref top, ref bottom, ref left, ref right);
            int tRows = bottom - top + 1, tCols = right - left + 1;
            var k = new float[tRows * tCols];
            for (int i = 0; i < tRows; i++)
                for (int j = 0; j < tCols; j++)
                    k[i * tCols + j] = kernel.get(top + i, left + j, 0);
            int anchorY = ay - top, anchorX = ax - left;

            var result = new float[rows * cols * channels];
            int pRows = rows + tRows - 1, pCols = cols + tCols - 1;
            var padded = new float[pRows * pCols];
            for (int ch = 0; ch < channels; ch++)
            {
                for (int py = 0; py < pRows; py++)
                {
                    int sy = Reflect101(py - anchorY, rows);
                    for (int px = 0; px < pCols; px++)
                    {
                        int sx = Reflect101(px - anchorX, cols);
                        padded[py * pCols + px] = src.data[(sy * cols + sx) * channels + ch];
                    }
                }
                int channel = ch;
                Parallel.For(0, rows, () => new float[cols], (y, state, acc) =>
                {
                    Array.Clear(acc, 0, cols);
                    for (int i = 0; i < tRows; i++)
                    {
                        int rowStart = (y + i) * pCols;
                        for (int j = 0; j < tCols; j++)
                        {
                            float w = k[i * tCols + j];
                            if (w == 0)
                                continue;
                            AddScaled(acc, padded, rowStart + j, w, cols);
                        }
                    }
                    for (int x = 0; x < cols; x++)
                        result[(y * cols + x) * channels + channel] = acc[x];
                    return acc;
                }, acc => { });
            }

            dst.create(rows, cols, CvType.makeType(depth, channels));
            for (int n = 0; n < result.Length; n++)
                dst.data[n] = Mat.Saturate(depth, result[n]);
        }

        /// <summary>Gray = 0.299 R + 0.587 G + 0.114 B from 3- or 4-channel RGB(A); dst gets one channel.</summary>
        public static void cvtColor(Mat src, Mat dst, int code)
        {
            if (src == null)
                throw new ArgumentNullException(nameof(src));
            if (dst == null)
                throw new ArgumentNullException(nameof(dst));
            if (code != COLOR_RGBA2GRAY)
                throw new ArgumentException("cvtColor: unsupported conversion code " + code);
            int channels = src.channels();
            if (channels != 3 && channels != 4)
                throw new ArgumentException("cvtColor: the source must have 3 or 4 channels");
            int rows = src.rows(), cols = src.cols(), depth = src.depth();
            var gray = new float[rows * cols];
            for (int n = 0; n < gray.Length; n++)
            {
                float r = src.data[n * channels], g = src.data[n * channels + 1], b = src.data[n * channels + 2];
                gray[n] = depth == CvType.CV_8U
                    ? GrayOf8U((int)r, (int)g, (int)b)
                    : 0.299f * r + 0.587f * g + 0.114f * b;
            }
            dst.create(rows, cols, CvType.makeType(depth, 1));
            Array.Copy(gray, dst.data, gray.Length);
        }

        /// <summary>8-bit gray in 14-bit fixed point (the weights 0.299, 0.587, 0.114 scaled by 2^14), rounded.</summary>
        internal static int GrayOf8U(int r, int g, int b)
        {
            return (r * 4899 + g * 9617 + b * 1868 + (1 << 13)) >> 14;
        }

        private static void AddScaled(float[] acc, float[] source, int offset, float w, int count)
        {
            int x = 0;
            if (Vector.IsHardwareAccelerated)
            {
                int width = Vector<float>.Count;
                var wv = new Vector<float>(w);
                for (; x <= count - width; x += width)
                {
                    var sum = new Vector<float>(acc, x) + wv * new Vector<float>(source, offset + x);
                    sum.CopyTo(acc, x);
                }
            }
            for (; x < count; x++)
                acc[x] += w * source[offset + x];
        }

        /// <summary>Drops kernel rim rows/columns (never the anchor) whose total effect stays negligible.</summary>
        private static void TrimKernel(Mat kernel, float maxAbs, int ay, int ax, ref int top, ref int bottom, ref int left, ref int right)
        {
            double budget = maxAbs > 0 ? NegligibleContribution / maxAbs : double.MaxValue;
            double removed = 0;
            bool trimmed = true;
            while (trimmed)
            {
                trimmed = false;
                if (top < ay && TryRemove(RowSum(kernel, top, left, right), budget, ref removed)) { top++; trimmed = true; }
                if (bottom > ay && TryRemove(RowSum(kernel, bottom, left, right), budget, ref removed)) { bottom--; trimmed = true; }
                if (left < ax && TryRemove(ColSum(kernel, left, top, bottom), budget, ref removed)) { left++; trimmed = true; }
                if (right > ax && TryRemove(ColSum(kernel, right, top, bottom), budget, ref removed)) { right--; trimmed = true; }
            }
        }

        private static bool TryRemove(double lineSum, double budget, ref double removed)
        {
            if (removed + lineSum > budget)
                return false;
            removed += lineSum;
            return true;
        }

        private static double RowSum(Mat kernel, int row, int from, int to)
        {
            double sum = 0;
            for (int c = from; c <= to; c++)
                sum += Math.Abs(kernel.get(row, c, 0));
            return sum;
        }

        private static double ColSum(Mat kernel, int col, int from, int to)
        {
            double sum = 0;
            for (int r = from; r <= to; r++)
                sum += Math.Abs(kernel.get(r, col, 0));
            return sum;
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
