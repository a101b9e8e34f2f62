// The start: a console program doing Unity's part. It loads a scene, runs frames and reads typed
// commands from standard input. It holds no logic of the programs: scenes are built in Scenes/.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HostScenes
{
    public static class Program
    {
        /// <summary>
        /// The first argument that is not one of the three options becomes the scene name, and any
        /// later bare argument is ignored. The method returns 2 when no scene is given and 0 after
        /// the command loop ends.
        /// </summary>
        public static int Main(string[] args)
        {
            string scene = null;
            // These defaults are set before the arguments are read, so the --ip and --api options
            // override them.
            HttpManager.LocalIP = "127.0.0.1";
            HttpManager.ApiUrl = "http://127.0.0.1:3000"; // the replacement backend's default; the address in HttpManager.cs is never called
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--api" && i + 1 < args.Length) HttpManager.ApiUrl = args[++i].TrimEnd('/');
                else if (args[i] == "--ip" && i + 1 < args.Length) HttpManager.LocalIP = args[++i];
                else if (args[i] == "--data" && i + 1 < args.Length) Engine.DataPath = Engine.PersistentDataPath = System.IO.Path.GetFullPath(args[++i]);
                else if (scene == null) scene = args[i];
            }
            if (scene == null)
            {
                Console.WriteLine("usage: host <Scene> [--api <url>] [--data <folder>] [--ip <address>]");
                return 2;
            }
            SceneKit.RegisterAll();
            SceneManager.LoadScene(scene);
            // One frame runs right after the load, before any command is read.
            Engine.Step();

            // ReadLine blocks, so standard input is read on its own thread and the main loop can
            // keep stepping frames while no input arrives. CompleteAdding at end of input lets the
            // loop below see IsCompleted and stop.
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            while (!Engine.QuitRequested)
            {
                // This waits at most 20 ms for a command. With no command and input still open,
                // one frame is stepped instead, so frames keep running while the host is idle.
                if (lines.TryTake(out string line, 20))
                {
                    if (!Run(line.Trim())) break;
                    // After each command the engine runs until idle before the next line is taken.
                    Engine.RunUntilIdle(10);
                }
                else if (lines.IsCompleted) break;
                else Engine.Step();
            }
            Engine.Reset(); // as Unity destroys everything on quit: OnDestroy closes sockets and threads
            return 0;
        }

        /// <summary>Runs one typed command; false ends the host.</summary>
        static bool Run(string line)
        {
            // Blank lines and lines starting with # are skipped, so a script fed on standard input
            // can hold comments.
            if (line.Length == 0 || line.StartsWith("#")) return true;
            // The split is limited to two parts, so only the first word is the command and the
            // rest keeps its spaces: "type /A/B hello world" gives "type" and "/A/B hello world".
            string[] p = line.Split(' ', 2);
            string rest = p.Length > 1 ? p[1] : "";
            try
            {
                switch (p[0])
                {
                    case "click": Engine.Click(Find(rest)); break;
                    case "type":
                        {
                            // The first word is the object path and everything after it is the
                            // text. A missing text types the empty string.
                            string[] q = rest.Split(' ', 2);
                            Engine.Type(Find(q[0]), q.Length > 1 ? q[1] : "");
                            break;
                        }
                    // The key name is matched without regard to case, so "key return" gives
                    // KeyCode.Return.
                    case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
                    case "drag":
                        {
                            // The expected form is "drag <path> <x> <y>". With fewer parts, the
                            // index error is caught below and printed.
                            string[] q = rest.Split(' ');
                            Engine.Drag(Find(q[0]), F(q[1]), F(q[2]));
                            break;
                        }
                    case "wait": Engine.RunSeconds(F(rest)); break;
                    case "show": Console.Write(Engine.Dump()); break;
                    case "scene": SceneManager.LoadScene(rest); Engine.Step(); break;
                    case "quit": return false;
                    default: Console.WriteLine("unknown command: " + p[0]); break;
                }
            }
            catch (Exception e)
            {
                // Bad numbers, unknown keys and missing objects are all reported here, and the
                // host keeps reading commands.
                Console.WriteLine("error: " + e.Message);
            }
            return true;
        }

        static GameObject Find(string path)
        {
            GameObject go = Engine.FindPath(path);
            // A missing path throws, so Run prints "error: no object at ..." and does nothing
            // else.
            if (go == null) throw new ArgumentException("no object at " + path);
            return go;
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same way under any system locale.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    }
}
