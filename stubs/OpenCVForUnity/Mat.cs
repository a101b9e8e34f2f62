// Stand-in for OpenCV for Unity's Mat (old single-namespace OpenCVForUnity API): a dense 2-D matrix
// of rows x cols elements with 1..4 channels of 8-bit unsigned or 32-bit float values, stored row by
// row from the top. Values written to an 8-bit Mat are rounded and clamped to 0..255 as OpenCV does.
using System;

namespace OpenCVForUnity
{
    public class Mat : IDisposable
    {
        private int _rows;
        private int _cols;
        private int _type;
        // Element (r, c), channel ch is at ((r * cols) + c) * channels + ch.
        internal float[] data;

        public Mat(int rows, int cols, int type)
        {
            create(rows, cols, type);
        }

        public static Mat zeros(int rows, int cols, int type)
        {
            return new Mat(rows, cols, type);
        }

        // Releases the matrix's buffer, as the real Mat frees its native memory.
        public void Dispose()
        {
            data = null;
        }

        public int rows()
        {
            return _rows;
        }

        public int cols()
        {
            return _cols;
        }

        internal int channels()
        {
            return CvType.channels(_type);
        }

        internal int depth()
        {
            return CvType.depth(_type);
        }

        /// <summary>Reallocates (zeroed) unless the Mat already has this size and type, like OpenCV's create.</summary>
        internal void create(int rows, int cols, int type)
        {
            if (data != null && rows == _rows && cols == _cols && type == _type)
                return;
            _rows = rows;
            _cols = cols;
            _type = type;
            data = new float[rows * cols * CvType.channels(type)];
        }

        internal float get(int row, int col, int channel)
        {
            return data[(row * _cols + col) * channels() + channel];
        }

        /// <summary>Stores a value converted to the Mat's depth (8-bit: round half to even, clamp).</summary>
        internal void put(int row, int col, int channel, double value)
        {
            data[(row * _cols + col) * channels() + channel] = Saturate(depth(), value);
        }

        internal static float Saturate(int depth, double value)
        {
            if (depth != CvType.CV_8U)
                return (float)value;
            double r = Math.Round(value, MidpointRounding.ToEven);
            return r < 0 ? 0 : r > 255 ? 255 : (float)r;
        }
    }
}
