// Stand-in for UnityEngine.GameObject (Unity engine): a named node of the scene hierarchy holding a
// Transform and components. Activation, lookups and messages are carried out by the stand-in's
// runtime (stubs/StandIn/).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // Unity's error for a destroyed object that is still used.
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_Active = true;
        [NonSerialized] internal string m_Tag = "Untagged";
        [NonSerialized] internal int m_Layer;
        [NonSerialized] internal SceneData sceneData;   // the scene this object (as a root) lies in

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Array.Empty<Type>()) { }
        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            bool rect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            Engine.Suspend();
            try
            {
                m_Transform = rect ? new RectTransform() : new Transform();
                Attach(m_Transform);
                Engine.Register(this);
                foreach (var t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
            finally { Engine.Resume(); }
            Engine.Refresh(this, true);
        }

        internal void Attach(Component c) { c.m_GameObject = this; components.Add(c); }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy
        {
            get { for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_Active) return false; return !destroyed; }
        }
        public void SetActive(bool value)
        {
            if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (m_Active == value) return;
            m_Active = value;
            Engine.Refresh(this, true);
        }
        /// <summary>
        /// Any string is stored and compared here. Unity throws when a tag that is not defined in
        /// the project's tag list is assigned, and reports such a tag as an error in CompareTag and
        /// FindGameObjectWithTag.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value; }
        public bool CompareTag(string tag) => m_Tag == tag;
        /// <summary>
        /// Any int is stored here, while Unity only accepts a layer from 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get => m_Layer; set => m_Layer = value; }
        public Scene scene => Engine.SceneOf(this);

        // ---- components
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Engine.AddComponent(this, type);

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in m_Transform.children.ToArray())
                foreach (var g in child.m_GameObject.Descendants(includeInactive)) yield return g;
        }
        internal IEnumerable<GameObject> Ancestors(bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy) yield return t.m_GameObject;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => Descendants(includeInactive).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => Ancestors(includeInactive).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

        // ---- messages
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var g in Descendants(false).ToArray()) any |= Engine.SendMessageTo(g, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
        }

        // ---- finding
        public static GameObject Find(string name) => Engine.FindByPath(name, false);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.LiveObjects(false).FirstOrDefault(g => g.m_Tag == tag);
    }
}
