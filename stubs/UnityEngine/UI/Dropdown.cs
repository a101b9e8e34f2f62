// Stand-in for UnityEngine.UI.Dropdown (Unity UI): the Text showing the chosen option (captionText).
namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [SerializeField] private Text m_CaptionText;

        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; } }
    }
}
