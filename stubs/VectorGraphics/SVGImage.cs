// Stands in for Unity's Vector Graphics package (namespace Unity.VectorGraphics): SVGImage, a UI
// Graphic that shows a sprite (the engine stand-in draws nothing; the sprite is kept).
using UnityEngine;
using UnityEngine.UI;

namespace Unity.VectorGraphics
{
    public class SVGImage : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }
}
