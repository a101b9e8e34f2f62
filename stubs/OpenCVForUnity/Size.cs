// Stand-in for OpenCV for Unity's Size (old single-namespace OpenCVForUnity API): a width and height.
namespace OpenCVForUnity
{
    public class Size
    {
        public double width;
        public double height;

        public Size(double width, double height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
