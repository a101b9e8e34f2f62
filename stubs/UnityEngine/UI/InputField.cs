// Stand-in for UnityEngine.UI.InputField (Unity UI): an editable text. Setting text filters it by
// contentType and characterLimit, shows it in textComponent (masked for passwords), shows the
// placeholder only while empty, and raises onValueChanged when it changed. Typing (the driver's
// Engine.Type) sets the text and then raises onEndEdit.
using System;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum ContentType { Standard, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin }

        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private Text m_TextComponent;
        [SerializeField] private Graphic m_Placeholder;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; UpdateLabel(); }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set { m_ContentType = value; }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                var filtered = Filter(value ?? "");
                if (filtered == m_Text) return;
                m_Text = filtered;
                UpdateLabel();
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        // What the user finished typing: end of edit with the current text.
        internal void EndEdit() { m_OnEndEdit.Invoke(m_Text); }

        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin
                    ? new string('*', m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }

        string Filter(string value)
        {
            var sb = new StringBuilder();
            foreach (var c in value)
            {
                if (m_CharacterLimit > 0 && sb.Length >= m_CharacterLimit) break;
                if (Accepts(sb, c)) sb.Append(c);
            }
            return sb.ToString();
        }

        bool Accepts(StringBuilder sofar, char c)
        {
            switch (m_ContentType)
            {
                case ContentType.IntegerNumber:
                case ContentType.Pin:
                    return char.IsDigit(c) && c < 128 || (c == '-' && sofar.Length == 0);
                case ContentType.DecimalNumber:
                    if (c == '.') return sofar.ToString().IndexOf('.') < 0;
                    return char.IsDigit(c) && c < 128 || (c == '-' && sofar.Length == 0);
                case ContentType.Alphanumeric:
                    return c < 128 && char.IsLetterOrDigit(c);
                case ContentType.Name:
                    // Letters are kept exactly as typed. Unity's Name check also capitalizes the
                    // first letter of each word.
                    return char.IsLetter(c) || c == ' ' || c == '\'' || c == '-';
                case ContentType.EmailAddress:
                    return c < 128 && (char.IsLetterOrDigit(c) || "@.-_+!#$%&'*/=?^`{|}~".IndexOf(c) >= 0);
                default:
                    return true;
            }
        }
    }
}
