// Stand-in for UnityEngine.SceneManagement: scenes are builders registered by the host (StandIn.RegisterScene).
using System.Collections.Generic;
using System;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        static int nextHandle;
        internal readonly int handle = ++nextHandle;
        internal string name;
        internal int buildIndex;
        internal bool loaded;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        /// <summary>
        /// The path is always built from the name under Assets/Scenes. In Unity it is the scene
        /// asset's real location in the project.
        /// </summary>
        public string path => data == null ? "" : "Assets/Scenes/" + data.name + ".unity";
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.loaded;
        public int handle => data?.handle ?? 0;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;
        internal static void ResetEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
        internal static void RaiseLoaded(Scene s, LoadSceneMode m) => sceneLoaded?.Invoke(s, m);
        internal static void RaiseUnloaded(Scene s) => sceneUnloaded?.Invoke(s);
        internal static void RaiseActiveChanged(Scene a, Scene b) => activeSceneChanged?.Invoke(a, b);

        public static int sceneCount => StandIn.scenes.Count;
        public static Scene GetActiveScene() => new Scene(StandIn.active);
        public static Scene GetSceneAt(int index) => new Scene(StandIn.scenes[index]);
        public static Scene GetSceneByName(string name) => new Scene(StandIn.scenes.Find(s => s.name == name));
        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(StandIn.scenes.Find(s => s.buildIndex == buildIndex));

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => StandIn.QueueLoad(StandIn.Lookup(sceneName), mode, false);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => StandIn.QueueLoad(StandIn.Lookup(sceneBuildIndex), mode, false);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => StandIn.QueueLoad(StandIn.Lookup(sceneName), mode, true);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => StandIn.QueueLoad(StandIn.Lookup(sceneBuildIndex), mode, true);

        public static bool UnloadScene(string sceneName) => StandIn.Unload(GetSceneByName(sceneName).data);
        public static bool UnloadScene(int sceneBuildIndex) => StandIn.Unload(GetSceneByBuildIndex(sceneBuildIndex).data);
        public static bool UnloadScene(Scene scene) => StandIn.Unload(scene.data);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => StandIn.QueueUnload(GetSceneByName(sceneName).data);
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => StandIn.QueueUnload(GetSceneByBuildIndex(sceneBuildIndex).data);
        public static AsyncOperation UnloadSceneAsync(Scene scene) => StandIn.QueueUnload(scene.data);
    }
}
