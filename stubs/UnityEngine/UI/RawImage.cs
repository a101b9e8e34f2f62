// Stand-in for UnityEngine.UI.RawImage (Unity UI): shows a Texture (a Texture2D or RenderTexture).
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }
}
