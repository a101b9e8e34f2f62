// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with 0 or 1
// argument. An event holds persistent calls (what a scene file wires in the inspector; the host's
// builders add them with StandIn.Engine.AddPersistentListener) and runtime listeners (AddListener).
// Invoke calls the persistent calls first; a
// call whose target is a destroyed engine object is skipped. Instantiate copies the persistent calls,
// pointing targets that lay inside the copied tree at their copies.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> persistent = new List<Delegate>();
        [NonSerialized] internal List<Delegate> runtime = new List<Delegate>();


        internal void Add(Delegate d) { if (d != null) runtime.Add(d); }

        protected void InvokeAll(object[] args, Action<Delegate> typed, Type typedType)
        {
            var calls = new List<Delegate>(persistent);
            calls.AddRange(runtime);
            foreach (var d in calls)
            {
                if (d.Target is Object o && o == null) continue;
                if (d.GetType() == typedType) typed(d);
                else if (d is UnityAction a) a();
                else
                {
                    int n = d.Method.GetParameters().Length;
                    var a2 = new object[n];
                    Array.Copy(args, a2, Math.Min(n, args.Length));
                    try { d.DynamicInvoke(a2); }
                    catch (TargetInvocationException ex) { throw ex.InnerException; }
                }
            }
        }

        // the copy made by Instantiate: persistent calls only, targets re-pointed through map
        internal UnityEventBase CloneWith(Func<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var d in persistent)
            {
                object t = d.Target, nt = t == null ? null : map(t);
                copy.persistent.Add(ReferenceEquals(t, nt) || d.Method.IsStatic ? d : Delegate.CreateDelegate(d.GetType(), nt, d.Method));
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() => InvokeAll(Array.Empty<object>(), d => ((UnityAction)d)(), typeof(UnityAction));
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0), typeof(UnityAction<T0>));
    }
}
