// Headset (VR) app: its start scene "Splash", the home scene "Main" (OpenScene 0) and the
// "MainManager" prefab that DontDestroyMusicClass places once and keeps across scenes (the remote
// link BLManager, the scene switch SceneGroup, and TVManager reading Config/TV.txt).
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using static HostScenes.SceneKit;
using static HostScenes.HeadsetKit;

namespace HostScenes
{
    public static class HeadsetScenes
    {
        public static void Register()
        {
            Engine.RegisterPrefab("MainManager", MainManager);
            Engine.RegisterScene("Splash", () => Home("Splash"));
            Engine.RegisterScene("Main", () => Home("Main"));
        }

        static GameObject MainManager()
        {
            GameObject go = Go("MainManager");
            GameObject panel = Go("BlePanel", go);
            Text(panel, "Text", "未连接");
            panel.SetActive(false);
            Add<BLManager>(go, ("panel", panel));
            Add<SceneGroup>(go);
            Add<TVManager>(go);
            return go;
        }

        /// <summary>Splash and Main: a screen showing the headset's address for the controller.</summary>
        static void Home(string name)
        {
            GameObject root = Go(name);
            Go("Main Camera", root).AddComponent<Camera>();
            Canvas canvas = WorldCanvas(root, "Canvas", new Vector3(0, 0, 10), 800, 600);
            Text ip = SizedLabel(canvas.gameObject, "IP", "", 0, 0);
            Add<DontDestroyMusicClass>(Go("DontDestroy", root), ("IPTex", ip), ("MusicBk", Prefab("MainManager")));
        }
    }
}
