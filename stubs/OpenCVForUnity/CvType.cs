// Stand-in for OpenCV for Unity's CvType (old single-namespace OpenCVForUnity API): the Mat element
// type codes. A code packs the depth (low 3 bits) and the channel count minus one (next bits).
namespace OpenCVForUnity
{
    public class CvType
    {
        public const int CV_8U = 0;
        public const int CV_32F = 5;

        public const int CV_8UC3 = CV_8U + (2 << 3);

        internal static int makeType(int depth, int channels)
        {
            return (depth & 7) + ((channels - 1) << 3);
        }

        internal static int depth(int type)
        {
            return type & 7;
        }

        internal static int channels(int type)
        {
            return (type >> 3) + 1;
        }
    }
}
