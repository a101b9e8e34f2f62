// Stand-in for the doctor's controller device (the tablet/PC app that drives the VR headset; it is
// not in src/). A console program: it connects to the address the headset shows (port 10000),
// sends Heart every few seconds, sends each command typed on standard input as one BluethParams
// frame, and prints every frame the headset sends back, decoded.
//
//   dotnet run --project stubs/Controller -- [address shown by the headset, default 127.0.0.1] [port, default 10000]
//
// Input lines: a Command name and its numbers, e.g. "OpenScene 5", "SyncPoint 0 3 1",
// "ChangeImage 42", "SetOutLine 0 1 0 1 125 125", "SetLitiImage 42 0 0 1", "OK";
// "raw 05 01" sends those bytes as they are; "wait <seconds>"; "heart off" / "heart on"; "quit".
using System;
using System.Globalization;
using System.Threading;

namespace ControllerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "127.0.0.1";
            int port = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : ControllerLink.DefaultPort;
            var heartEvery = TimeSpan.FromSeconds(5);

            using (var link = new ControllerLink())
            {
                link.FrameReceived += p => Console.WriteLine("<- " + ControllerLink.Describe(p));
                link.Problem += t => Console.WriteLine("!! " + t);
                Console.WriteLine("controller: connecting to " + host + ":" + port + " ...");
                try
                {
                    link.Connect(host, port, TimeSpan.FromSeconds(60));
                }
                catch (Exception e)
                {
                    Console.WriteLine("controller: no headset at " + host + ":" + port + " (" + e.Message + ")");
                    return 1;
                }
                Console.WriteLine("controller: connected; Heart every " + heartEvery.TotalSeconds + " s");
                link.StartHeart(heartEvery);

                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    string word = w[0].ToLowerInvariant();
                    if (word == "quit" || word == "exit") break;
                    if (word == "wait")
                    {
                        double s;
                        if (w.Length > 1 && double.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out s)) Thread.Sleep(TimeSpan.FromSeconds(s));
                        continue;
                    }
                    if (word == "heart")
                    {
                        if (w.Length > 1 && w[1] == "off") { link.StopHeart(); Console.WriteLine("controller: Heart stopped"); }
                        else { link.StartHeart(heartEvery); Console.WriteLine("controller: Heart every " + heartEvery.TotalSeconds + " s"); }
                        continue;
                    }
                    string error;
                    byte[] frame = ControllerLink.ParseLine(line, out error);
                    if (frame == null) { Console.WriteLine("controller: " + error); continue; }
                    if (!link.Connected) { Console.WriteLine("controller: not connected"); break; }
                    try
                    {
                        link.SendRaw(frame);
                        Console.WriteLine("-> " + line + "   [" + ControllerLink.Hex(frame) + "]");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("controller: send failed (" + e.Message + ")");
                        break;
                    }
                }
                Thread.Sleep(300);
            }
            Console.WriteLine("controller: closed");
            return 0;
        }
    }
}
