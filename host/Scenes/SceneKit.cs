// Helpers for the scene builders: what a scene file would hold (objects, components, field values,
// Button wiring), made in code. RegisterAll calls every builder class's Register().
using System;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace HostScenes
{
    public static class SceneKit
    {
        /// <summary>
        /// All covers public and non-public, instance and static members; Set and Get add
        /// DeclaredOnly and walk base types themselves, because a normal lookup does not return
        /// private members declared on a base class.
        /// </summary>
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>Calls Register() of every static class in namespace HostScenes.</summary>
        public static void RegisterAll()
        {
            // Every type in exactly this namespace is scanned, ordered by name so registration
            // order is stable. Types without a matching Register, SceneKit included, are skipped.
            foreach (Type t in typeof(SceneKit).Assembly.GetTypes().Where(t => t.Namespace == "HostScenes").OrderBy(t => t.Name))
            {
                // Only a public static Register taking no parameters is called; overloads with
                // parameters are ignored.
                MethodInfo m = t.GetMethod("Register", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
                if (m != null) m.Invoke(null, null);
            }
        }

        public static GameObject Go(string name, GameObject parent = null)
        {
            var go = new GameObject(name);
            // worldPositionStays false keeps the new object's local transform, so localPosition
            // set later is relative to the parent.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
        {
            T c = go.AddComponent<T>();
            // Fields are applied in the order given; a wrong name throws MissingMemberException
            // after the component has already been added.
            foreach (var f in fields) Set(c, f.field, f.value);
            return c;
        }

        /// <summary>Sets a field or property, public or private, declared on the type or a base class.</summary>
        public static void Set(object target, string member, object value)
        {
            // The search starts at the runtime type and goes up. At each level a field is checked
            // before a property, so the first match nearest the runtime type wins.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, All | BindingFlags.DeclaredOnly);
                // A static field is set with a null target; the value is first converted to the
                // field's type.
                if (f != null) { f.SetValue(f.IsStatic ? null : target, Convert(value, f.FieldType)); return; }
                PropertyInfo p = t.GetProperty(member, All | BindingFlags.DeclaredOnly);
                // A read-only property is skipped and the walk continues into base types; if
                // nothing writable is found, the throw below follows.
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType)); return; }
            }
            throw new MissingMemberException(target.GetType().Name, member);
        }

        public static object Get(object target, string member)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, All | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(f.IsStatic ? null : target);
                PropertyInfo p = t.GetProperty(member, All | BindingFlags.DeclaredOnly);
                // Unlike Set, Get also accepts read-only properties and returns the raw value
                // without conversion.
                if (p != null) return p.GetValue(target);
            }
            throw new MissingMemberException(target.GetType().Name, member);
        }

        // Arrays in a scene file are typed arrays; builders may pass object[] or a component for a GameObject field.
        static object Convert(object value, Type to)
        {
            if (value == null || to.IsInstanceOfType(value)) return value;
            if (to.IsArray && value is Array a)
            {
                // Elements are converted one by one with the same rules. For example, an object[]
                // holding two Button components given for a GameObject[] field becomes a
                // GameObject[] of their two gameObjects.
                Array r = Array.CreateInstance(to.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Convert(a.GetValue(i), to.GetElementType()), i);
                return r;
            }
            if (to == typeof(GameObject) && value is Component c) return c.gameObject;
            // GetComponent returns null when the GameObject has no component of that type, so the
            // field is then set to null.
            if (typeof(Component).IsAssignableFrom(to) && value is GameObject g) return g.GetComponent(to);
            // Enum.ToObject maps an integral value to the enum, e.g. 2 becomes the member whose
            // value is 2.
            if (to.IsEnum) return Enum.ToObject(to, value);
            // ChangeType covers numeric conversions such as an int 60 for a float field; types
            // that are not IConvertible throw here.
            return System.Convert.ChangeType(value, to);
        }

        public static Text Text(GameObject parent, string name, string text = "")
        {
            Text t = Go(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Button Button(GameObject parent, string name, UnityAction onClick = null)
        {
            GameObject go = Go(name, parent);
            // The Image gives the button a graphic of its own.
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            if (onClick != null) Engine.AddPersistentListener(b.onClick, onClick);
            return b;
        }

        /// <summary>A Text child at (x, y).</summary>
        public static Text Label(GameObject parent, string name, string text, float x = 0, float y = 0)
        {
            Text t = Text(parent, name, text);
            t.transform.localPosition = new Vector3(x, y, 0);
            return t;
        }

        /// <summary>A button with a Text label (none when null), its onClick wired to the calls as the
        /// scene's persistent calls.</summary>
        public static Button Btn(GameObject parent, string name, string label, params UnityAction[] calls)
        {
            Button b = Button(parent, name);
            // The label becomes a child named "Text", the same name Input uses for its text child.
            if (label != null) Text(b.gameObject, "Text", label);
            // An explicit null passed for calls is treated as no calls.
            foreach (UnityAction call in calls ?? new UnityAction[0]) Engine.AddPersistentListener(b.onClick, call);
            return b;
        }

        /// <summary>A button that changes to the states (UIChangeState on it).</summary>
        public static Button StateBtn(GameObject parent, string name, string label, params string[] states)
        {
            Button b = Btn(parent, name, label);
            // Each state gets its own UIChangeState component on the button, in the order given.
            foreach (string s in states) Add<UIChangeState>(b.gameObject, ("GameStateName", s));
            return b;
        }

        public static InputField Input(GameObject parent, string name)
        {
            GameObject go = Go(name, parent);
            go.AddComponent<Image>();
            InputField f = go.AddComponent<InputField>();
            // The child Text becomes the InputField's textComponent, so typed text shows there.
            f.textComponent = Text(go, "Text");
            return f;
        }

        public static Toggle Toggle(GameObject parent, string name, bool isOn = false)
        {
            GameObject go = Go(name, parent);
            Toggle t = go.AddComponent<Toggle>();
            t.isOn = isOn;
            return t;
        }
    }
}
