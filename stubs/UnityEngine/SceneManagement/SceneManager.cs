// Stand-in for UnityEngine.SceneManagement (Unity engine): Scene, SceneManager, LoadSceneMode. A
// scene is built by the builder that the host or a test registered under its name
// (StandIn.Engine.RegisterScene); loading and unloading are carried out by stubs/StandIn/EngineScenes.cs.
using System;
using System.Linq;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal SceneData data;
        internal Scene(SceneData d) { data = d; }
        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
        public int handle => data?.handle ?? 0;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public bool Equals(Scene o) => data == o.data;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        public static int sceneCount => Engine.LoadedScenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(Engine.LoadedScenes[index]);
        public static Scene GetSceneByName(string name) => new Scene(Engine.LoadedScenes.FirstOrDefault(s => s.name == name));

        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName, LoadSceneMode.Single, false);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestLoad(sceneName, mode, false);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.RequestLoad(sceneName, mode, true);
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Engine.RequestUnload(scene.data);
    }
}
