// Stand-in for UnityEngine.RenderTexture (Unity engine): a texture cameras render into. Rendering is
// not rebuilt, so it holds blank pixels (a camera may clear it to its background colour); ReadPixels
// copies them from RenderTexture.active.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            Allocate(width, height);
            this.depth = depth;
        }
    }
}
