// Stand-in for UnityEngine.UI.Selectable (Unity UI): base of the controls a user works (Button,
// Toggle, InputField, Dropdown). A control that is not interactable ignores clicks and typing.
namespace UnityEngine.UI
{
    public class Selectable : UnityEngine.EventSystems.UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public virtual bool IsInteractable() { return m_Interactable; }
    }
}
