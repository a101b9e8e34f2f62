// Stand-in for the Unity engine's object runtime: the registry of live GameObjects, activation
// (Awake/OnEnable/OnDisable by reflection), destruction, DontDestroyOnLoad, Instantiate (a
// serialising deep copy of the tree) and the Find functions. Part of StandIn.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace StandIn
{
    // A loaded scene (or the DontDestroyOnLoad scene, or the prefab store) and its root objects.
    internal sealed class SceneData
    {
        public string name; public int buildIndex; public int handle; public bool loaded;
        public readonly List<GameObject> roots = new List<GameObject>();
        public SceneData(string name, int buildIndex, int handle) { this.name = name; this.buildIndex = buildIndex; this.handle = handle; }
    }

    public static partial class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();     // live, creation order
        static int suspended;                                                 // > 0: lifecycle held (builders, copying)
        static readonly Stack<SceneData> buildTargets = new Stack<SceneData>();
        static readonly HashSet<Object> dying = new HashSet<Object>();

        internal static void Suspend() => suspended++;
        internal static void Resume() => suspended--;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            var target = buildTargets.Count > 0 ? buildTargets.Peek() : ActiveSceneData();
            go.sceneData = target;
            target.roots.Add(go);
        }

        static SceneData RootScene(GameObject go) => go.transform.root.gameObject.sceneData;
        internal static bool IsAsset(GameObject go) => RootScene(go) == assets;
        internal static UnityEngine.SceneManagement.Scene SceneOf(GameObject go)
        {
            var d = RootScene(go);
            return new UnityEngine.SceneManagement.Scene(d == assets ? null : d);
        }

        // ---- activation
        internal static void Refresh(GameObject go, bool recursive)
        {
            if (suspended > 0 || go.destroyed || IsAsset(go)) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) UpdateState(mb);
            if (recursive)
                foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject, true);
        }

        static void UpdateState(MonoBehaviour mb)
        {
            var go = mb.gameObject;
            if (mb.destroyed || go == null || go.destroyed) return;
            bool active = go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed || go.destroyed) return;
                active = go.activeInHierarchy;
            }
            bool want = active && mb.m_Enabled && mb.awoken;
            if (want && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                if (!mb.started) startQueue.Add(mb);
                Call(mb, "OnEnable");
            }
            else if (!want && mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
            if (!go.activeInHierarchy) StopRoutines(mb, r => true);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + type + "' is not a component type that can be added");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.transform is RectTransform)) MakeRect(go);
                return go.transform;
            }
            Suspend();
            Component c;
            try
            {
                // Only the first type of each RequireComponent is added here; Unity also adds the
                // second and third types that the attribute can name.
                foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                    if (go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0);
                c = (Component)Activator.CreateInstance(type, true);
                go.Attach(c);
            }
            finally { Resume(); }
            Refresh(go, false);
            return c;
        }

        // Unity swaps a GameObject's Transform for a RectTransform when a UI component needs one.
        static void MakeRect(GameObject go)
        {
            var old = go.transform;
            var rt = new RectTransform
            {
                m_GameObject = go, m_Parent = old.m_Parent,
                m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale
            };
            rt.children.AddRange(old.children);
            foreach (var c in rt.children) c.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
            go.components[go.components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.destroyed = true;
        }

        // ---- hierarchy
        static List<GameObject> RootList(GameObject root) => root.sceneData?.roots;

        internal static void Reparent(Transform t, Transform parent, bool worldPositionStays, int index)
        {
            if (parent == t.m_Parent) return;
            if (parent != null && parent.IsChildOf(t)) { Debug.LogError("SetParent: a transform cannot be parented under its own child"); return; }
            var go = t.gameObject;
            Vector3 pos = t.position, scale = t.lossyScale;
            Quaternion rot = t.rotation;
            var oldScene = RootScene(go);
            if (t.m_Parent != null) t.m_Parent.children.Remove(t);
            else RootList(go)?.Remove(go);
            t.m_Parent = parent;
            if (parent != null) { parent.children.Add(t); go.sceneData = null; }
            else { go.sceneData = oldScene; oldScene.roots.Add(go); }
            if (worldPositionStays)
            {
                t.position = pos; t.rotation = rot;
                Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
                t.localScale = new Vector3(ps.x != 0 ? scale.x / ps.x : 0, ps.y != 0 ? scale.y / ps.y : 0, ps.z != 0 ? scale.z / ps.z : 0);
            }
            Refresh(go, true);
        }


        internal static void SetSibling(Transform t, int index)
        {
            if (t.m_Parent != null)
            {
                var list = t.m_Parent.children;
                list.Remove(t);
                list.Insert(Math.Max(0, Math.Min(index, list.Count)), t);
            }
            else
            {
                var list = RootList(t.gameObject);
                if (list == null) return;
                list.Remove(t.gameObject);
                list.Insert(Math.Max(0, Math.Min(index, list.Count)), t.gameObject);
            }
        }

        // ---- destruction
        struct PendingDestroy { public Object obj; public double due; }
        static readonly List<PendingDestroy> destroyQueue = new List<PendingDestroy>();

        internal static void ScheduleDestroy(Object obj, float delay) => destroyQueue.Add(new PendingDestroy { obj = obj, due = Time.now + Math.Max(0f, delay) });

        static void RunDestroys()
        {
            var due = destroyQueue.Where(p => p.due <= Time.now + 1e-6).ToList();
            destroyQueue.RemoveAll(p => p.due <= Time.now + 1e-6);
            foreach (var p in due) if (!Object.IsNull(p.obj)) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj) || dying.Contains(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    if (IsAsset(go) && !resetting) { Debug.LogError("Destroying assets is not permitted to avoid data loss: " + go.name); return; }
                    DestroyTree(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead: " + t.name);
                    break;
                // A component that another component on the same object requires through
                // RequireComponent is removed anyway here, whereas Unity refuses to remove it and
                // logs that the other component depends on it.
                case Component c:
                    if (c.gameObject == null) { c.destroyed = true; break; }
                    dying.Add(c);
                    try
                    {
                        if (c is MonoBehaviour mb)
                        {
                            if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                            if (mb.awoken) Call(mb, "OnDestroy");
                            Forget(mb);
                        }
                        c.gameObject.components.Remove(c);
                        c.destroyed = true;
                    }
                    finally { dying.Remove(c); }
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        // Every OnDisable of the trees runs before any OnDestroy, as when Unity unloads a scene.
        internal static void DestroyTree(params GameObject[] roots)
        {
            roots = roots.Where(r => !Object.IsNull(r)).ToArray();
            var all = roots.SelectMany(r => r.Descendants(true)).ToList();
            foreach (var g in all) dying.Add(g);
            try
            {
                foreach (var g in all)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                        if (mb.onEnableCalled && !mb.destroyed) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                foreach (var g in all)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                        if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                foreach (var root in roots)
                {
                    var t = root.transform;
                    if (t.m_Parent != null) t.m_Parent.children.Remove(t);
                    else RootList(root)?.Remove(root);
                }
                foreach (var g in all)
                {
                    foreach (var c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) Forget(mb); }
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            finally { foreach (var g in all) dying.Remove(g); }
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null || IsAsset(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (go.sceneData == dontDestroy) return;
            go.sceneData?.roots.Remove(go);
            go.sceneData = dontDestroy;
            dontDestroy.roots.Add(go);
        }

        // ---- finding
        // every GameObject of the loaded scenes and DontDestroyOnLoad, in hierarchy order
        internal static IEnumerable<GameObject> HierarchyObjects(bool includeInactive)
        {
            foreach (var s in LoadedScenes.Concat(new[] { dontDestroy }).ToArray())
                foreach (var r in s.roots.ToArray())
                    foreach (var g in r.Descendants(includeInactive)) yield return g;
        }
        internal static IEnumerable<GameObject> LiveObjects(bool includeInactive) => HierarchyObjects(includeInactive);

        internal static GameObject FindByPath(string path, bool includeInactive)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (!path.Contains('/'))
                return HierarchyObjects(includeInactive).FirstOrDefault(g => g.name == path);
            bool anchored = path.StartsWith("/");
            var parts = path.Split('/').Where(p => p.Length > 0).ToArray();
            if (parts.Length == 0) return null;
            string rest = string.Join("/", parts.Skip(1));
            var firsts = anchored
                ? LoadedScenes.Concat(new[] { dontDestroy }).SelectMany(s => s.roots).Where(g => includeInactive || g.activeInHierarchy)
                : HierarchyObjects(includeInactive);
            foreach (var g in firsts.Where(g => g.name == parts[0]).ToArray())
            {
                var t = rest.Length == 0 ? g.transform : g.transform.Find(rest);
                if (t != null && (includeInactive || t.gameObject.activeInHierarchy)) return t.gameObject;
            }
            return null;
        }

        // Objects of a type: live scene objects in creation order (active only), or with
        // includeAll also inactive ones and prefabs (Resources.FindObjectsOfTypeAll).
        internal static IEnumerable<Object> FindObjects(Type type, bool includeAll)
        {
            var list = new List<Object>();
            foreach (var g in objects.ToArray())
            {
                if (g.destroyed) continue;
                if (!includeAll && (IsAsset(g) || !g.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(g)) list.Add(g);
                foreach (var c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            if (includeAll)
                foreach (var o in loadedResources.Values) if (!(o is GameObject) && type.IsInstanceOfType(o)) list.Add(o);
            return list;
        }

        internal static Object[] TypedArray(Type type, IEnumerable<Object> items)
        {
            var src = items.ToArray();
            Type elem = typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
            var arr = Array.CreateInstance(elem, src.Length);
            Array.Copy(src, arr, src.Length);
            return (Object[])arr;
        }

        // ---- Instantiate: copy the tree, the components' serialised fields (references into the
        // tree re-pointed at the copies), then place it and let it wake.
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // Any other object is copied field by field with MemberwiseClone, so
                // non-serialised fields are copied too and arrays and lists are shared with the
                // original, whereas Unity copies only serialised data into a fresh instance.
                var copy = (Object)MemberwiseCloneOf(original);
                copy.instanceId = Object.NextId();
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Suspend();
            try
            {
                root = CopyTree(src, map);
                foreach (var kv in map.ToArray())
                    if (kv.Key is Component c) CopyFields(c, kv.Value, map, 0);
                root.name = src.name + "(Clone)";
                if (parent != null) Reparent(root.transform, parent, worldPositionStays, -1);
                if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
                else if (parent == null || worldPositionStays) { root.transform.position = src.transform.position; root.transform.rotation = src.transform.rotation; }
            }
            finally { Resume(); }
            Refresh(root, true);
            return (Object)map[original];
        }

        static object MemberwiseCloneOf(object o) =>
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var types = src.transform is RectTransform ? new[] { typeof(RectTransform) } : System.Type.EmptyTypes;
            var go = new GameObject(src.name, types) { m_Active = src.m_Active, m_Tag = src.m_Tag, m_Layer = src.m_Layer };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c.destroyed || c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CopyTree(child.gameObject, map);
                Reparent(cc.transform, go.transform, false, -1);
            }
            return go;
        }

        // Unity's serialisation rules: public or [SerializeField] fields, not static/readonly/
        // [NonSerialized], of a type Unity can serialise.
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var fs)) return fs;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                            list.Add(f);
                return fieldCache[type] = list.ToArray();
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Interface and abstract field types are never copied here, even with
            // [SerializeReference], which Unity serialises polymorphically.
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !t.IsSealed) return false;
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsSerializable;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the copy; Unity's serialiser has no null for plain
            // serialisable classes and would give such a field a new instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is UnityEventBase ev) return ev.CloneWith(x => map.TryGetValue(x, out var mx) ? mx : x);
            if (depth > 10) return null;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) nl.Add(CopyValue(x, map, depth + 1));
                return nl;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine") return v;
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
