// Stand-in for UnityEngine.WWW (Unity engine, the old web loader): a GET over real HTTP, or a read
// of a file:// URL, started when made. A coroutine that yields it waits until it is done, which
// happens at the start of a later frame. text, bytes and texture give the body; error is null on
// success and holds Unity's message otherwise.
using System;
using System.IO;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        byte[] received;

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            WebWork.Start(async () =>
            {
                try
                {
                    if (WebWork.IsFile(url))
                    {
                        var bytes = await File.ReadAllBytesAsync(WebWork.FilePath(url));
                        return () => Finish(bytes, null);
                    }
                    using (var response = await WebWork.Http.GetAsync(url))
                    {
                        var bytes = await response.Content.ReadAsByteArrayAsync();
                        int code = (int)response.StatusCode;
                        var failure = code >= 400 ? code + " " + response.ReasonPhrase : null;
                        return () => Finish(bytes, failure);
                    }
                }
                catch (Exception e)
                {
                    var message = WebWork.NetworkErrorText(e);
                    return () => Finish(null, message);
                }
            });
        }

        void Finish(byte[] bytes, string failure)
        {
            received = bytes ?? new byte[0];
            error = failure;
            isDone = true;
        }

        public string text { get { return DownloadHandler.TextOf(received); } }

        // A new texture of the downloaded image each time it is read, as in Unity.
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                if (received != null) t.LoadImage(received);
                return t;
            }
        }

        // A coroutine yielding this waits until it is done.
        public override bool keepWaiting { get { return !isDone; } }

        public void Dispose() { }
    }
}
