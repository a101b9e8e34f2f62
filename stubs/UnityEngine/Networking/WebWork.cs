// Part of the stand-in for Unity's web requests (UnityWebRequest, WWW): runs the transfer on a worker
// thread and hands its result back to the main thread at the start of a frame, so a request is seen
// done only during a frame, as in Unity. Each transfer counts as pending work for Engine.RunUntilIdle.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal static class WebWork
    {
        internal static readonly HttpClient Http = new HttpClient();
        static readonly ConcurrentQueue<Action> Finished = new ConcurrentQueue<Action>();

        // work runs off the main thread; the Action it returns runs on the main thread in a frame.
        internal static void Start(Func<Task<Action>> work)
        {
            StandIn.Engine.FrameStart -= Drain;   // once, even if a reset dropped the handler
            StandIn.Engine.FrameStart += Drain;
            StandIn.Engine.BeginPending();
            Task.Run(async () =>
            {
                Action apply;
                try { apply = await work(); }
                catch (Exception e) { apply = () => Debug.LogError("web request failed: " + e.Message); }
                Finished.Enqueue(apply);
            });
        }

        static void Drain()
        {
            Action apply;
            while (Finished.TryDequeue(out apply))
            {
                try { apply(); }
                finally { StandIn.Engine.EndPending(); }
            }
        }

        // Unity's wording for a transfer that never got an answer.
        internal static string NetworkErrorText(Exception e)
        {
            if (e is TaskCanceledException) return "Request timeout";
            var inner = e;
            while (inner.InnerException != null) inner = inner.InnerException;
            if (inner is System.Net.Sockets.SocketException se && se.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound)
                return "Cannot resolve destination host";
            if (e is HttpRequestException) return "Cannot connect to destination host";
            return e.Message;
        }

        // The local file a file:// URL names.
        internal static string FilePath(string url)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile) return uri.LocalPath;
            return Uri.UnescapeDataString(url.Substring("file://".Length));
        }

        internal static bool IsFile(string url)
        {
            return url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase);
        }
    }
}
