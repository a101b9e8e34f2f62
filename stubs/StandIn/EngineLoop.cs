// Stand-in for the Unity engine's player loop: one frame = scene loads due, time step, input,
// Start, FixedUpdate, Update, coroutines and Invoke, LateUpdate, visibility, end-of-frame
// coroutines, destroys. Messages are found by reflection on the script's class and its bases,
// private ones included; an exception in a message is logged and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static partial class Engine
    {
        internal static bool inFrame;
        static int phase;   // position inside the frame: 0 before FixedUpdate, 1 FixedUpdate, 2 Update, 3 after
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();

        /// <summary>Raised on the main thread at the start of every frame, before scripts run.</summary>
        internal static event Action FrameStart;

        // ---- messages by reflection
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        // argc 0: only a method without parameters; -1: without, else with one; 1: with one, else without
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            lock (methodCache)
            {
                if (methodCache.TryGetValue(key, out var found)) return found;
                MethodInfo zero = null, one = null;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == 0 && zero == null) zero = m;
                        if (n == 1 && one == null) one = m;
                    }
                return methodCache[key] = argc == 0 ? zero : argc == 1 ? one ?? zero : zero ?? one;
            }
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object arg, bool hasArg)
        {
            object[] args = null;
            var ps = m.GetParameters();
            if (ps.Length == 1)
            {
                var pt = ps[0].ParameterType;
                args = new[] { hasArg && arg != null ? arg : pt.IsValueType ? Activator.CreateInstance(pt) : null };
            }
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return null;
        }

        // calls a message; a message written as a coroutine (IEnumerator Start) runs as one
        internal static void Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return;
            var r = Invoke(mb, m, null, false);
            if (r is IEnumerator e && !mb.destroyed) StartRoutine(mb, e, null);
        }

        internal static bool SendMessageTo(GameObject go, string name, object value)
        {
            bool any = false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed) continue;
                var m = FindMethod(mb.GetType(), name, value != null ? 1 : -1);
                if (m == null) continue;
                any = true;
                var r = Invoke(mb, m, value, value != null);
                if (r is IEnumerator e && !mb.destroyed) StartRoutine(mb, e, null);
            }
            return any;
        }

        static void Broadcast(string message)
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || IsAsset(go) || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || !mb.onEnableCalled || !mb.started || mb.destroyed) continue;
                    var m = FindMethod(mb.GetType(), message, 0);
                    if (m != null) Invoke(mb, m, null, false);
                }
            }
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var list = startQueue.ToArray();
                startQueue.Clear();
                foreach (var mb in list)
                    if (!mb.started && mb.onEnableCalled && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
            }
        }

        // ---- coroutines
        internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Operation, Routine }

        internal sealed class Routine
        {
            public MonoBehaviour owner; public string methodName; public Coroutine handle;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Wait wait; public double until; public int frame, phase; public AsyncOperation op; public Routine other;
            public bool done;
        }
        static readonly List<Routine> routines = new List<Routine>();

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string name)
        {
            if (e == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed) return null;
            if (owner.gameObject != null && !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.gameObject.name}' is inactive!");
                return null;
            }
            var r = new Routine { owner = owner, methodName = name };
            r.handle = new Coroutine { routine = r };
            r.stack.Push(e);
            routines.Add(r);
            Advance(r);
            return r.handle;
        }

        static void Advance(Routine r)
        {
            while (!r.done)
            {
                if (r.stack.Count == 0) { Finish(r); return; }
                var e = r.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(r); return; }
                if (r.done) return;
                if (!more) { r.stack.Pop(); continue; }
                object y = e.Current;
                r.frame = Time.frames; r.phase = inFrame ? phase : -1;
                switch (y)
                {
                    case WaitForSeconds w: r.wait = Wait.Seconds; r.until = Time.now + w.seconds; return;
                    case WaitForEndOfFrame _: r.wait = Wait.EndOfFrame; return;
                    case WaitForFixedUpdate _: r.wait = Wait.FixedUpdate; return;
                    case AsyncOperation op: r.wait = Wait.Operation; r.op = op; return;
                    case Coroutine c: r.wait = Wait.Routine; r.other = c.routine; return;
                    case IEnumerator nested: r.stack.Push(nested); continue;
                    default: r.wait = Wait.NextFrame; return;
                }
            }
        }

        static void Finish(Routine r) { r.done = true; routines.Remove(r); }

        internal static void StopRoutines(MonoBehaviour owner, Func<Routine, bool> which)
        {
            foreach (var r in routines.ToArray())
                if (r.owner == (object)owner && which(r)) Finish(r);
        }

        static bool Due(Routine r, Wait kind)
        {
            if (r.done || r.wait != kind) return false;
            bool later = Time.frames > r.frame;
            switch (kind)
            {
                case Wait.NextFrame: return later;
                case Wait.Seconds: return later && Time.now >= r.until - 1e-6;
                case Wait.Operation: return later && r.op.isDone;
                case Wait.Routine: return r.other == null || r.other.done;
                case Wait.FixedUpdate: return later || r.phase < 1;
                case Wait.EndOfFrame: return true;
            }
            return false;
        }

        static void RunRoutines(Wait kind)
        {
            foreach (var r in routines.ToArray())
                if (Due(r, kind) && !r.owner.destroyed) Advance(r);
            // a routine whose wait ended while another resumed (waiting on it) goes on in the same pass
            if (kind == Wait.NextFrame)
                foreach (var r in routines.ToArray())
                    if (Due(r, Wait.Routine) && !r.owner.destroyed) Advance(r);
        }

        // ---- Invoke
        sealed class Invocation { public MonoBehaviour owner; public string name; public MethodInfo method; public double due; public float rate; public int frame; }
        static readonly List<Invocation> invokes = new List<Invocation>();

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            var m = FindMethod(owner.GetType(), name, 0);
            if (m == null || m.GetParameters().Length != 0)
            {
                Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{name} couldn't be called.");
                return;
            }
            invokes.Add(new Invocation { owner = owner, name = name, method = m, due = Time.now + time, rate = rate, frame = Time.frames });
        }
        internal static void CancelInvokes(MonoBehaviour owner, string name) => invokes.RemoveAll(i => i.owner == (object)owner && (name == null || i.name == name));

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.frames <= i.frame || Time.now < i.due - 1e-6) continue;
                if (i.rate >= 0f) i.due += Math.Max(i.rate, 1e-4); else invokes.Remove(i);
                Invoke(i.owner, i.method, null, false);
            }
        }

        static void Forget(MonoBehaviour mb) { StopRoutines(mb, r => true); CancelInvokes(mb, null); }

        // ---- visibility: a Renderer is visible when its position maps inside the screen of an active camera
        static void RunVisibility()
        {
            var cams = Camera.Active;
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || IsAsset(go)) continue;
                foreach (var rend in go.GetComponents<Renderer>())
                {
                    // Only the GameObject's pivot is tested against each active camera's screen
                    // rectangle, not the renderer's bounds as in Unity, so a renderer whose pivot
                    // lies off screen counts as invisible here even when part of its mesh is in
                    // view.
                    bool vis = rend.enabled && go.activeInHierarchy && cams.Any(c =>
                    {
                        var p = c.WorldToScreenPoint(go.transform.position);
                        return p.z >= 0f && p.x >= 0f && p.y >= 0f && p.x <= Screen.width && p.y <= Screen.height;
                    });
                    if (vis == rend.visible) continue;
                    rend.visible = vis;
                    if (go.activeInHierarchy) SendMessageTo(go, vis ? "OnBecameVisible" : "OnBecameInvisible", null);
                }
            }
        }

        // ---- the frame
        static void Frame()
        {
            inFrame = true; phase = 0;
            try
            {
                RunSceneOps(true);
                Time.frames++;
                Time.now += Time.step;
                BeginInputFrame();
                FrameStart?.Invoke();
                RunStarts();
                DispatchPointer();
                RunStarts();
                phase = 1;
                // FixedUpdate runs exactly once per frame here, whereas Unity runs it zero, one or
                // several times per frame, depending on the fixed timestep and the time that has
                // passed.
                Broadcast("FixedUpdate");
                RunRoutines(Wait.FixedUpdate);
                phase = 2;
                RunStarts();
                Broadcast("Update");
                phase = 3;
                RunRoutines(Wait.NextFrame);
                RunRoutines(Wait.Seconds);
                RunRoutines(Wait.Operation);
                RunRoutines(Wait.Routine);
                RunInvokes();
                Broadcast("LateUpdate");
                RunVisibility();
                RunRoutines(Wait.EndOfFrame);
                RunDestroys();
                RunSceneOps(false);
                EndInputFrame();
            }
            finally { inFrame = false; phase = 0; }
        }
    }
}
