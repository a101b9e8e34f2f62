// Stand-in for the Unity engine's scene and resource loading: scenes and prefabs come from builders
// registered by the host or a test. While a builder runs, Awake/OnEnable of what it adds wait until
// it returns (as Unity does after reading a scene file). Part of StandIn.Engine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static partial class Engine
    {
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<string> SceneNames = new List<string>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> loadedResources = new Dictionary<string, Object>();
        internal static readonly List<SceneData> LoadedScenes = new List<SceneData>();
        static SceneData active;
        static SceneData dontDestroy = new SceneData("DontDestroyOnLoad", -1, -1) { loaded = true };
        static SceneData assets = new SceneData(null, -1, -2);                  // prefabs live here
        static int nextHandle = 1;

        public static void RegisterScene(string name, Action build)
        {
            if (!sceneBuilders.ContainsKey(name)) SceneNames.Add(name);
            sceneBuilders[name] = build;
        }

        public static void RegisterPrefab(string resourcesPath, Func<GameObject> build)
        {
            prefabBuilders[resourcesPath] = build;
            loadedResources.Remove(resourcesPath);
        }

        internal static SceneData ActiveSceneData()
        {
            if (active == null)
            {
                active = new SceneData("Untitled", -1, nextHandle++) { loaded = true };
                LoadedScenes.Add(active);
            }
            return active;
        }

        // ---- requests (from SceneManager)
        sealed class SceneOp { public string name; public LoadSceneMode mode; public SceneData unload; public AsyncOperation op; public bool atFrameStart; }
        static readonly List<SceneOp> sceneOps = new List<SceneOp>();
        static readonly List<AsyncOperation> completeLater = new List<AsyncOperation>();

        internal static AsyncOperation RequestLoad(string name, LoadSceneMode mode, bool async)
        {
            if (name == null || !sceneBuilders.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = async ? new AsyncOperation() : null;
            // Outside a frame, a load that is not async runs at once, before this call returns.
            // Unity's LoadScene completes only in the next frame. Inside a frame, the load is
            // queued with atFrameStart false, so the next RunSceneOps pass runs it whether or not
            // that pass is at frame start.
            if (!async && !inFrame) { Load(name, mode); return null; }
            sceneOps.Add(new SceneOp { name = name, mode = mode, op = op, atFrameStart = async });
            return op;
        }

        internal static AsyncOperation RequestUnload(SceneData d)
        {
            if (d == null || !d.loaded) { Debug.LogError("Scene to unload is invalid"); return null; }
            if (LoadedScenes.Count(s => s.loaded) <= 1) { Debug.LogWarning("Unloading the last loaded scene is not supported."); return null; }
            var op = new AsyncOperation();
            sceneOps.Add(new SceneOp { unload = d, op = op, atFrameStart = true });
            return op;
        }

        // an operation that finishes on the next frame (resource loads, bundles)
        internal static void CompleteLater(AsyncOperation op) => completeLater.Add(op);

        static void RunSceneOps(bool frameStart)
        {
            if (frameStart) foreach (var op in completeLater.ToArray()) { completeLater.Remove(op); op.SetDone(); }
            foreach (var s in sceneOps.ToArray())
            {
                if (!frameStart && s.atFrameStart) continue;
                sceneOps.Remove(s);
                if (s.unload != null) Unload(s.unload);
                else Load(s.name, s.mode);
                s.op?.SetDone();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in LoadedScenes.ToArray()) Unload(s, true);
                active = null;
            }
            var d = new SceneData(name, SceneNames.IndexOf(name), nextHandle++) { loaded = true };
            LoadedScenes.Add(d);
            if (active == null) active = d;
            Build(d, () => sceneBuilders[name]());
        }

        static void Unload(SceneData d, bool all = false)
        {
            DestroyTree(d.roots.ToArray());
            d.loaded = false;
            LoadedScenes.Remove(d);
            if (active == d) active = all ? null : LoadedScenes.FirstOrDefault();
        }

        // runs a builder with lifecycle held, then wakes what it made
        static void Build(SceneData target, Action build)
        {
            buildTargets.Push(target);
            Suspend();
            try { build(); }
            catch (Exception ex) { Debug.LogException(ex); }
            finally { Resume(); buildTargets.Pop(); }
            if (target != assets) WakeAll();
        }

        static void WakeAll()
        {
            foreach (var s in LoadedScenes.Concat(new[] { dontDestroy }).ToArray())
                foreach (var r in s.roots.ToArray()) Refresh(r, true);
        }

        // ---- Resources.Load
        internal static Object LoadResource(string path, Type type)
        {
            if (path == null) return null;
            if (!loadedResources.TryGetValue(path, out var res) || Object.IsNull(res))
            {
                res = null;
                if (prefabBuilders.TryGetValue(path, out var b))
                {
                    GameObject made = null;
                    Build(assets, () => made = b());
                    if (made != null)
                    {
                        if (made.transform.parent != null) Reparent(made.transform, null, true, -1);
                        made.sceneData?.roots.Remove(made);
                        made.sceneData = assets;
                        if (!assets.roots.Contains(made)) assets.roots.Add(made);
                    }
                    res = made;
                }
                else res = Placeholder(path, type);
                if (res != null) loadedResources[path] = res;
            }
            if (res is GameObject go)
            {
                if (type == typeof(Object) || type == typeof(GameObject)) return go;
                if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                return null;
            }
            return type.IsInstanceOfType(res) ? res : Placeholder(path, type);
        }

        // missing art and sound: a blank Sprite, Texture2D or AudioClip named after the path
        static Object Placeholder(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Object o = null;
            if (type == typeof(Sprite))
            {
                var tex = new Texture2D(64, 64) { name = name };
                o = Sprite.Create(tex, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(64, 64);
            else if (type == typeof(AudioClip)) o = AudioClip.Create(name, 44100, 1, 44100, false);
            if (o == null) return null;
            o.name = name;
            loadedResources[path] = o;
            return o;
        }
    }
}
