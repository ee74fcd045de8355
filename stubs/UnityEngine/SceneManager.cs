// Stand-in for UnityEngine.SceneManagement: scenes are built by code that the host registers, not read from files.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        internal string sceneName;
        internal int index;
        public string name { get { return sceneName; } }
        public int buildIndex { get { return index; } }
        /// <summary>
        /// The path is built from a fixed Assets/Scenes folder and the name, whereas Unity gives
        /// the scene's real asset path.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + sceneName + ".unity"; } }
        public bool isLoaded { get { int h = handle; return h != 0 && SceneManager.loaded.Any(s => s.handle == h); } }
        public bool IsValid() { return handle != 0; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return GameObject.All.Where(g => !g.destroyed && g.transform.parent == null && g.ownScene.handle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> builders = new List<(string, Action)>();
        internal static readonly List<Scene> loaded = new List<Scene>();
        static int nextHandle = 1;
        static Scene active;
        internal static Scene dontDestroyScene = new Scene { handle = -1, sceneName = "DontDestroyOnLoad", index = -1 };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        /// <summary>The host registers a builder for each scene the code loads, in build order (index 0 first).</summary>
        public static void RegisterScene(string name, Action build)
        {
            builders.RemoveAll(b => b.name == name);
            builders.Add((name, build));
        }
        /// <summary>Extra scene sources (asset bundles) may answer a name that no builder has.</summary>
        public static Func<string, Action> ExtraSceneSource;

        internal static void Reset()
        {
            builders.Clear(); loaded.Clear(); ExtraSceneSource = null;
            active = new Scene { handle = nextHandle++, sceneName = "", index = -1 };
            loaded.Add(active);
        }

        public static int sceneCount { get { return loaded.Count; } }
        public static int sceneCountInBuildSettings { get { return builders.Count; } }
        internal static string BuildScenePath(int index) { return index >= 0 && index < builders.Count ? "Assets/Scenes/" + builders[index].name + ".unity" : ""; }
        public static Scene GetActiveScene() { return active; }
        /// <summary>
        /// Any scene is accepted and true is always returned; Unity returns false for a scene that
        /// is not loaded.
        /// </summary>
        public static bool SetActiveScene(Scene scene) { var old = active; active = scene; activeSceneChanged?.Invoke(old, scene); return true; }
        public static Scene GetSceneAt(int index) { return loaded[index]; }
        public static Scene GetSceneByName(string name) { return loaded.FirstOrDefault(s => s.name == name); }
        public static Scene GetSceneByBuildIndex(int index) { return loaded.FirstOrDefault(s => s.buildIndex == index); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= builders.Count) { Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded."); return; }
            LoadScene(builders[sceneBuildIndex].name, mode);
        }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var op = Queue(sceneName, mode);
            if (op == null) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return sceneBuildIndex >= 0 && sceneBuildIndex < builders.Count ? LoadSceneAsync(builders[sceneBuildIndex].name) : null; }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        /// <summary>
        /// Unloading happens within the call, and the operation is already done when it is
        /// returned. Nothing checks whether this is the last scene loaded, whereas Unity unloads
        /// over later frames and refuses to unload the last loaded scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new SceneOperation();
            if (!scene.IsValid()) return null;
            foreach (var g in scene.GetRootGameObjects()) g.DestroyNow();
            loaded.RemoveAll(s => s.handle == scene.handle);
            if (active == scene && loaded.Count > 0) active = loaded[0];
            sceneUnloaded?.Invoke(scene);
            op.Done();
            return op;
        }

        sealed class SceneOperation : AsyncOperation { public void Done() { Complete(); } }

        static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            int index = builders.FindIndex(b => b.name == sceneName || b.name.EndsWith("/" + sceneName));
            Action build = index >= 0 ? builders[index].build : ExtraSceneSource?.Invoke(sceneName);
            if (build == null) return null;
            var op = new SceneOperation();
            var previous = PlayerLoop.pendingSceneLoad;
            PlayerLoop.pendingSceneLoad = () =>
            {
                previous?.Invoke();
                Load(sceneName, index, build, mode);
                op.Done();
            };
            return op;
        }

        /// <summary>Builds a scene now: single mode first destroys every object not kept by DontDestroyOnLoad.</summary>
        public static void Load(string sceneName, int index, Action build, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in GameObject.All.Where(g => g.transform.parent == null && g.ownScene.handle != dontDestroyScene.handle).ToList()) g.DestroyNow();
                foreach (var s in loaded.ToList()) sceneUnloaded?.Invoke(s);
                loaded.Clear();
            }
            var scene = new Scene { handle = nextHandle++, sceneName = sceneName, index = index };
            loaded.Add(scene);
            var old = active;
            if (mode == LoadSceneMode.Single) { active = scene; Time.LevelLoaded(); }
            var keep = active;
            active = scene;
            build();
            active = keep;
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, scene);
            // As the engine does, a handler that throws is logged and the others still run.
            if (sceneLoaded != null)
                foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                    try { handler(scene, mode); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public static class SceneUtility
    {
        /// <summary>The path of a registered scene, as Scene.path gives it; "" for an index out of the build.</summary>
        public static string GetScenePathByBuildIndex(int buildIndex) { return SceneManager.BuildScenePath(buildIndex); }
    }
}
