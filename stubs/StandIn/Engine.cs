// The stand-in engine's driver (not a Unity name): what Unity's player does around the scripts.
// The host and the tests register scene and prefab builders, step frames, run until pending work
// ends, reset everything, and press keys, click and drag (see /tmp/team/ENGINE-API.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static partial class Engine
    {
        /// <summary>Errors and exceptions logged through Debug since the last reset.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Addresses passed to Application.OpenURL since the last reset.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        static string dataPath, persistentPath;
        public static string DataPath
        {
            get => dataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "Data").Replace('\\', '/');
            set => dataPath = value?.TrimEnd('/', '\\');
        }
        public static string PersistentDataPath { get => persistentPath ?? DataPath; set => persistentPath = value?.TrimEnd('/', '\\'); }

        public static bool QuitRequested { get; private set; }
        static bool quittingRaised, resetting;

        internal static void RequestQuit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            Broadcast("OnApplicationQuit");
            RaiseQuitting();
        }

        static void RaiseQuitting()
        {
            if (quittingRaised) return;
            quittingRaised = true;
            try { Application.RaiseQuitting(); } catch (Exception ex) { Debug.LogException(ex); }
        }

        // ---- pending background work (web requests): RunUntilIdle waits for it
        static int pending;
        public static void BeginPending() => Interlocked.Increment(ref pending);
        public static void EndPending()
        {
            int v;
            do { v = Volatile.Read(ref pending); if (v <= 0) return; } while (Interlocked.CompareExchange(ref pending, v - 1, v) != v);
        }

        // ---- frames
        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }

        public static void RunSeconds(float seconds)
        {
            double end = Time.now + seconds;
            while (Time.now < end - 1e-6) Frame();
        }

        static bool Busy() =>
            Volatile.Read(ref pending) > 0 || sceneOps.Count > 0 || completeLater.Count > 0 ||
            routines.Any(r => !r.done && r.wait == Wait.Operation && !r.op.isDone);

        public static bool RunUntilIdle(float maxSeconds = 10)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            int quiet = 0;
            while (clock.Elapsed.TotalSeconds < maxSeconds)
            {
                Frame();
                if (Busy()) { quiet = 0; Thread.Sleep(2); }
                else if (++quiet >= 3) return true;
            }
            return !Busy();
        }

        // ---- reset
        public static void Reset() => ResetCore(false);

        static void ResetCore(bool builders)
        {
            RaiseQuitting();
            resetting = true;
            try
            {
                DestroyTree(LoadedScenes.Concat(new[] { dontDestroy }).SelectMany(s => s.roots).ToArray());
                foreach (var r in assets.roots.ToArray()) DestroyNow(r);
                foreach (var g in objects) g.destroyed = true;
            }
            finally { resetting = false; }
            objects.Clear(); LoadedScenes.Clear(); dontDestroy.roots.Clear(); assets.roots.Clear(); active = null;
            loadedResources.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear(); sceneOps.Clear();
            completeLater.Clear(); startQueue.Clear(); buildTargets.Clear(); suspended = 0;
            Time.now = 0; Time.frames = 0;
            Input.held.Clear(); Input.down.Clear(); Input.up.Clear(); keyQueue.Clear(); tapped.Clear(); pointerActions.Clear(); hoveredChain.Clear(); Input.mouse = Vector3.zero;
            EventSystem.ResetAll();
            Errors.Clear(); OpenedUrls.Clear();
            QuitRequested = false; quittingRaised = false;
            Interlocked.Exchange(ref pending, 0);
            if (builders) { sceneBuilders.Clear(); SceneNames.Clear(); prefabBuilders.Clear(); }
            PlayerPrefs.Reload();
        }

        // ---- lookups for the host, tests and the UI stand-in
        /// <summary>Like GameObject.Find, but also finds inactive objects ("A/B/C"; a leading "/" starts at a root).</summary>
        public static GameObject FindPath(string path) => FindByPath(path, true);

        /// <summary>Every live root GameObject (loaded scenes, then DontDestroyOnLoad), in hierarchy order.</summary>
        internal static IEnumerable<GameObject> Roots() =>
            LoadedScenes.Concat(new[] { dontDestroy }).SelectMany(s => s.roots).Where(g => !g.destroyed).ToArray();

        /// <summary>The object's path from its root, "A/B/C".</summary>
        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (var t = go.transform; t != null; t = t.parent) parts.Insert(0, t.gameObject.name);
            return string.Join("/", parts);
        }

        /// <summary>Adds a call to an event as a scene file's inspector wiring would (a persistent call:
        /// kept by RemoveAllListeners, copied by Instantiate).</summary>
        public static void AddPersistentListener(UnityEventBase ev, Delegate call) { if (call != null) ev.persistent.Add(call); }
    }
}
