// Stand-in for UnityEngine.UI.ToggleGroup (Unity UI): the enabled Toggles that name this group; at
// most one is on, and unless allowSwitchOff one always is.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class ToggleGroup : UnityEngine.EventSystems.UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

        // Turns every other toggle of the group off.
        internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (var other in m_Toggles.ToList())
            {
                if (other == toggle) continue;
                if (sendCallback) other.isOn = false; else other.SetIsOnWithoutNotify(false);
            }
        }

        public bool AnyTogglesOn() { return m_Toggles.Any(t => t.isOn); }

        // As the group starts: one toggle on when switching off is not allowed, never more than one.
        protected override void Start()
        {
            base.Start();
            var on = m_Toggles.Where(t => t.isOn).ToList();
            if (on.Count > 1) NotifyToggleOn(on[0], true);
            else if (on.Count == 0 && !m_AllowSwitchOff && m_Toggles.Count > 0) m_Toggles[0].isOn = true;
        }
    }
}
