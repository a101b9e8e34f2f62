// Stand-in for UnityEngine.MonoBehaviour (Unity engine): the base of every script. Its messages
// (Awake, Start, Update, ...) are found by reflection and called by the stand-in's frame loop
// (stubs/StandIn/EngineLoop.cs); coroutines and Invoke run there too. A MonoBehaviour made with
// `new` has no GameObject but its coroutines and invokes still run.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // lifecycle bookkeeping, used by the runtime only
        [NonSerialized] internal bool awoken, onEnableCalled, started;

        public MonoBehaviour() { }


        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : -1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            var args = m.GetParameters().Length == 1 ? new[] { value } : null;
            IEnumerator e;
            try { e = (IEnumerator)m.Invoke(this, args); }
            catch (System.Reflection.TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
            return Engine.StartRoutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName) => Engine.StopRoutines(this, r => r.methodName == methodName);
        public void StopAllCoroutines() => Engine.StopRoutines(this, r => true);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName);
    }
}
