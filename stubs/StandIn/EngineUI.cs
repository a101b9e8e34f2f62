// Part of the engine stand-in's driver (StandIn.Engine, not a Unity name): typing into an InputField
// and dumping the screen (every active object's path with its Text, InputField, Toggle and Button
// state, and the sprite an enabled Image shows), as the host's `type` and `show` commands and the
// tests use them.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace StandIn
{
    public static partial class Engine
    {
        // The user replaces the field's text with text and ends the edit: onValueChanged (when the
        // text changed), then onEndEdit. Then one frame runs.
        public static void Type(GameObject go, string text)
        {
            if (go == null) throw new ArgumentNullException(nameof(go));
            var field = go.GetComponent<InputField>();
            if (field == null) throw new InvalidOperationException(PathOf(go) + " has no InputField");
            if (!field.IsActive() || !field.IsInteractable())
                throw new InvalidOperationException(PathOf(go) + " cannot take typing (inactive or not interactable)");
            field.text = text;
            field.EndEdit();
            Step();
        }

        // One line per active object, depth first in hierarchy order:
        //   Root/Child [Text "..."] [InputField "..."] [Toggle on|off] [Button] / [Button not interactable] [Image <sprite>]
        public static string Dump()
        {
            var sb = new StringBuilder();
            foreach (var root in Roots())
                if (root != null && root.activeSelf) DumpTree(root.transform, sb);
            return sb.ToString();
        }

        static void DumpTree(Transform t, StringBuilder sb)
        {
            var go = t.gameObject;
            sb.Append(PathOf(go));
            var label = go.GetComponent<Text>();
            if (label != null && label.enabled) sb.Append(" [Text \"").Append(Escape(label.text)).Append("\"]");
            var field = go.GetComponent<InputField>();
            if (field != null) sb.Append(" [InputField \"").Append(Escape(field.text)).Append('"').Append(Usable(field) ? "" : " not interactable").Append(']');
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) sb.Append(" [Toggle ").Append(toggle.isOn ? "on" : "off").Append(Usable(toggle) ? "" : " not interactable").Append(']');
            var button = go.GetComponent<Button>();
            if (button != null) sb.Append(" [Button").Append(Usable(button) ? "" : " not interactable").Append(']');
            var image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null) sb.Append(" [Image ").Append(image.sprite.name).Append(']');
            sb.Append('\n');
            for (int i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i);
                if (child.gameObject.activeSelf) DumpTree(child, sb);
            }
        }

        static bool Usable(Selectable s) { return s.IsActive() && s.IsInteractable(); }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
        }
    }
}
