// Stand-in for Unity's runtime services (UnityEngine: Time, Application, Screen, Debug, Resources,
// AssetBundle, the coroutine yield instructions, AsyncOperation, the inspector attributes).
// Time advances by a fixed step per frame so runs repeat exactly.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static float step = 0.02f;
        internal static int frames;
        public static float time => (float)now;
        public static float deltaTime => step;
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1, WindowsPlayer = 2, Android = 11, LinuxPlayer = 13
    }

    public static class Application
    {
        public static event Action quitting;
        internal static void RaiseQuitting() => quitting?.Invoke();

        public static string dataPath => Engine.DataPath;
        public static string persistentDataPath => Engine.PersistentDataPath;
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static void Quit() => Engine.RequestQuit();
        // No browser is opened here: the address is written to the console (and kept for tests).
        public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); Console.WriteLine("[OpenURL] " + url); }
    }


    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(LogType t, object message)
        {
            string s = message is null ? "Null" : message.ToString();
            if (message is Exception)   // the stand-in's reflection frames say nothing about the script
                s = string.Join("\n", s.Split('\n').Where(l => !l.TrimStart().StartsWith("at System.Reflection.")));
            string prefix = t == LogType.Log ? "" : t == LogType.Warning ? "[Warning] " : t == LogType.Exception ? "[Exception] " : "[Error] ";
            Console.WriteLine(prefix + s);
            if (t == LogType.Error || t == LogType.Exception || t == LogType.Assert) lock (Engine.Errors) Engine.Errors.Add(s);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    // Resources.Load: prefabs registered with StandIn.Engine.RegisterPrefab; a Sprite, Texture2D or
    // AudioClip that nobody registered is a blank placeholder named after the path.
    public static class Resources
    {
        public static Object Load(string path) => Engine.LoadResource(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Engine.LoadResource(path, typeof(T)) as T;
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.FindObjects(typeof(T), true).Cast<T>().ToArray();
    }

    // ---- coroutine waits
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { internal Engine.Routine routine; internal Coroutine() { } }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    // Completed by the runtime (scene loads) or by a subclass (web requests) through SetDone.
    public class AsyncOperation : YieldInstruction
    {
        bool done;
        Action<AsyncOperation> onCompleted;
        public virtual bool isDone => done;
        public event Action<AsyncOperation> completed
        {
            add { if (done) value?.Invoke(this); else onCompleted += value; }
            remove { onCompleted -= value; }
        }
        internal void SetDone()
        {
            if (done) return;
            done = true;
            var c = onCompleted; onCompleted = null;
            c?.Invoke(this);
        }
    }

    // Asset bundles are Unity's own binary format; the stand-in cannot read them, so a bundle made
    // from memory loads as null (as Unity gives for data that is not a bundle) and says so.
    public class AssetBundleCreateRequest : AsyncOperation { }
    public class AssetBundle : Object
    {
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            var r = new AssetBundleCreateRequest();
            Debug.LogError("AssetBundle.LoadFromMemoryAsync: the engine stand-in cannot read asset bundles (" + (binary?.Length ?? 0) + " bytes)");
            Engine.CompleteLater(r);
            return r;
        }
    }

    // ---- attributes: SerializeField marks a field Instantiate copies; RequireComponent is honoured by AddComponent
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
