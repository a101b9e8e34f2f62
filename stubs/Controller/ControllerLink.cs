// Stand-in for the doctor's controller device (the tablet/PC app that drives the VR headset; it is
// not in src/). This is its link: a TCP client of the headset's BLManager server (port 10000) that
// speaks the project's own BluethParams frames with the project's own Command values. The console
// program (Program.cs) and the tests use it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace ControllerStandIn
{
    public class ControllerLink : IDisposable
    {
        public const int DefaultPort = 10000;

        /// <summary>Least time between two frames sent. The headset takes one Receive as one
        /// frame, so frames must not share a TCP segment.</summary>
        public TimeSpan Pace = TimeSpan.FromMilliseconds(200);

        /// <summary>Every frame the headset sent, decoded, in arrival order.</summary>
        public readonly ConcurrentQueue<BluethParams> Received = new ConcurrentQueue<BluethParams>();
        public event Action<BluethParams> FrameReceived;
        public event Action<string> Problem;

        private Socket socket;
        private Thread reader;
        private Timer heart;
        private readonly object sendLock = new object();
        private DateTime lastSend = DateTime.MinValue;

        public bool Connected { get { return socket != null && socket.Connected; } }

        /// <summary>Connects, trying again until the headset's server answers or the time is up.</summary>
        public void Connect(string host, int port, TimeSpan tryFor)
        {
            DateTime end = DateTime.UtcNow + tryFor;
            while (true)
            {
                var s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                s.NoDelay = true;
                try
                {
                    s.Connect(host, port);
                    socket = s;
                    break;
                }
                catch (SocketException)
                {
                    s.Dispose();
                    if (DateTime.UtcNow >= end) throw;
                    Thread.Sleep(250);
                }
            }
            reader = new Thread(ReadLoop) { IsBackground = true, Name = "controller-read" };
            reader.Start();
        }

        /// <summary>Sends Heart now and then every interval (the headset's watchdog wants one within 30 s).</summary>
        public void StartHeart(TimeSpan interval)
        {
            StopHeart();
            heart = new Timer(_ => { try { Send(new BluethParamsHeart()); } catch (Exception) { } }, null, TimeSpan.Zero, interval);
        }

        public void StopHeart()
        {
            if (heart != null) heart.Dispose();
            heart = null;
        }

        public void Send(BluethParams p)
        {
            SendRaw(p.GenerateBits());
        }

        /// <summary>One frame per send, at least Pace after the previous one.</summary>
        public void SendRaw(byte[] frame)
        {
            lock (sendLock)
            {
                TimeSpan wait = lastSend + Pace - DateTime.UtcNow;
                if (wait > TimeSpan.Zero) Thread.Sleep(wait);
                socket.Send(frame);
                lastSend = DateTime.UtcNow;
            }
        }

        public bool TryTake(out BluethParams p)
        {
            return Received.TryDequeue(out p);
        }

        private void ReadLoop()
        {
            var pending = new List<byte>();
            var buffer = new byte[4096];
            try
            {
                while (true)
                {
                    int n = socket.Receive(buffer);
                    if (n <= 0) break;
                    for (int i = 0; i < n; i++) pending.Add(buffer[i]);
                    // The headset sends at most one frame each 0.125 s, but TCP may still join them:
                    // split by each command's frame length.
                    while (pending.Count > 0)
                    {
                        int len = FrameLength(pending[0]);
                        if (len == 0)
                        {
                            Report("unknown command byte " + pending[0]);
                            pending.RemoveAt(0);
                            continue;
                        }
                        if (pending.Count < len) break;
                        byte[] frame = pending.GetRange(0, len).ToArray();
                        pending.RemoveRange(0, len);
                        BluethParams p = BluethParamsFactory.Prase(frame);
                        if (p == null) { Report("unreadable frame " + Hex(frame)); continue; }
                        Received.Enqueue(p);
                        var h = FrameReceived;
                        if (h != null) h(p);
                    }
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            Report("connection closed");
        }

        private void Report(string text)
        {
            var h = Problem;
            if (h != null) h(text);
        }

        public void Dispose()
        {
            StopHeart();
            if (socket != null)
            {
                try { socket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
                socket.Close();
            }
            if (reader != null) reader.Join(2000);
        }

        // ---- frames: the project's own classes make and read the bytes ----

        /// <summary>Frame length of a command byte, from the project's own encoder; 0 if unknown.</summary>
        public static int FrameLength(byte commandByte)
        {
            if (!Enum.IsDefined(typeof(Command), (Command)commandByte)) return 0;
            BluethParams sample = Make((Command)commandByte, new float[6]);
            return sample == null ? 0 : sample.GenerateBits().Length;
        }

        /// <summary>Builds the frame object of a command from its numbers (missing numbers are 0).</summary>
        public static BluethParams Make(Command c, float[] a)
        {
            switch (c)
            {
                case Command.Heart: return new BluethParamsHeart();
                case Command.Next: return new BluethParamsNext();
                case Command.Last: return new BluethParamsLast();
                case Command.OK: return new BluethParamsOK();
                case Command.Cancel: return new BluethParamsCancel();
                case Command.Add: return new BluethParamsAdd();
                case Command.Reduce: return new BluethParamsReduce();
                case Command.Close: return new BluethParamsClose();
                case Command.ChangeEye_CL: return new BluethParamsChangeEye_CL();
                case Command.NotSee_CL: return new BluethParamsNotSee_CL();
                case Command.OpenScene: return new BluethParamsOpenScene((int)a[0]);
                case Command.ChangeImage: return new BluethParamsChangeImage((int)a[0]);
                case Command.Distance: return new BluethParamsDistance((int)a[0]);
                case Command.SyncPoint: return new BluethParamsSyncPoint(new Vector3(a[0], a[1], a[2]));
                case Command.SyncRotate: return new BluethParamsSyncRotate(new Vector3(a[0], a[1], a[2]));
                case Command.SetOutLine: return new BluethParamsSetOutLine((int)a[0], (int)a[1], (int)a[2], (int)a[3], (int)a[4], (int)a[5]);
                case Command.SetLitiImage: return new BluethParamsLiTiImage((int)a[0], (int)a[1], (int)a[2], a[3] == 1);
                default: return null;
            }
        }

        /// <summary>"OpenScene 5", "SyncPoint 0 3 1", "OK", ... → the frame's bytes. "raw 05 01" sends
        /// the bytes as written (to try a frame the headset must refuse). Null with an error text
        /// when the line can't be read.</summary>
        public static byte[] ParseLine(string line, out string error)
        {
            error = null;
            string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) { error = "empty line"; return null; }
            if (w[0].Equals("raw", StringComparison.OrdinalIgnoreCase))
            {
                var bytes = new List<byte>();
                for (int i = 1; i < w.Length; i++)
                {
                    byte b;
                    if (!byte.TryParse(w[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b)) { error = "not a hex byte: " + w[i]; return null; }
                    bytes.Add(b);
                }
                if (bytes.Count == 0) { error = "raw needs bytes"; return null; }
                return bytes.ToArray();
            }
            Command c;
            if (!Enum.TryParse(w[0], true, out c) || !Enum.IsDefined(typeof(Command), c) || char.IsDigit(w[0][0]))
            {
                error = "unknown command: " + w[0];
                return null;
            }
            var a = new float[6];
            for (int i = 1; i < w.Length && i <= a.Length; i++)
            {
                if (!float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out a[i - 1])) { error = "not a number: " + w[i]; return null; }
            }
            return Make(c, a).GenerateBits();
        }

        /// <summary>A frame as a line in the same form ParseLine reads.</summary>
        public static string Describe(BluethParams p)
        {
            switch (p.Type)
            {
                case Command.OpenScene: return "OpenScene " + ((BluethParamsOpenScene)p).SceneId;
                case Command.ChangeImage: return "ChangeImage " + ((BluethParamsChangeImage)p).ImageId;
                case Command.Distance: return "Distance " + ((BluethParamsDistance)p).Distance;
                case Command.SyncPoint: return "SyncPoint " + V(((BluethParamsSyncPoint)p).Point);
                case Command.SyncRotate: return "SyncRotate " + V(((BluethParamsSyncRotate)p).Rotate);
                case Command.SetOutLine:
                    var o = (BluethParamsSetOutLine)p;
                    return "SetOutLine " + o.level + " " + o.targetId + " " + o.item1SpriteId + " " + o.item2SpriteId + " " + o.item3SpriteId + " " + o.item4SpriteId;
                case Command.SetLitiImage:
                    var l = (BluethParamsLiTiImage)p;
                    return "SetLitiImage " + l.LitiId + " " + l.Level + " " + l.ImageId + " " + (l.IsFar ? 1 : 0);
                default: return p.Type.ToString();
            }
        }

        private static string V(Vector3 v)
        {
            return v.x.ToString(CultureInfo.InvariantCulture) + " " + v.y.ToString(CultureInfo.InvariantCulture) + " " + v.z.ToString(CultureInfo.InvariantCulture);
        }

        public static string Hex(byte[] b)
        {
            return BitConverter.ToString(b).Replace("-", " ");
        }
    }
}
