// Stand-in for the Unity engine (UnityEngine.SceneManagement): Scene, SceneManager, scene load/unload, AsyncOperation.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public int handle; public string name; public string path; public int buildIndex = -1; public bool isLoaded = true;
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_Completed;
        public bool isDone => true;
        public float progress => 1f;
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed { add { m_Completed += value; value?.Invoke(this); } remove { m_Completed -= value; } }
    }

    // Core access to the scene list.
    internal static class CoreScenes
    {
        internal static SceneData ActiveSceneData => SceneManagement.SceneManager.Active;
        internal static SceneData DontDestroyScene => SceneManagement.SceneManager.DontDestroy;
        internal static void ResetScenes() => SceneManagement.SceneManager.ResetScenes();
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    [Flags] public enum LocalPhysicsMode { None = 0, Physics2D = 1, Physics3D = 2 }
    public struct LoadSceneParameters
    {
        public LoadSceneMode loadSceneMode; public LocalPhysicsMode localPhysicsMode;
        public LoadSceneParameters(LoadSceneMode mode) { loadSceneMode = mode; localPhysicsMode = LocalPhysicsMode.None; }
        public LoadSceneParameters(LoadSceneMode mode, LocalPhysicsMode physicsMode) { loadSceneMode = mode; localPhysicsMode = physicsMode; }
    }
    public struct CreateSceneParameters
    {
        public LocalPhysicsMode localPhysicsMode;
        public CreateSceneParameters(LocalPhysicsMode physicsMode) { localPhysicsMode = physicsMode; }
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly SceneData m_Data;
        internal Scene(SceneData d) { m_Data = d; }
        internal SceneData Data => m_Data;
        public int handle => m_Data?.handle ?? 0;
        public string name { get => m_Data?.name; set { if (m_Data != null) m_Data.name = value; } }
        public string path => m_Data?.path;
        public int buildIndex => m_Data?.buildIndex ?? -1;
        public bool isLoaded => m_Data != null && m_Data.isLoaded;
        public bool isDirty => false;
        public bool IsValid() => m_Data != null && m_Data.isLoaded;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() { var r = new List<GameObject>(); GetRootGameObjects(r); return r.ToArray(); }
        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            if (m_Data == null) return;
            foreach (GameObject g in Object.Internal_All<GameObject>())
                if ((object)g.m_Transform.m_Parent == null && ReferenceEquals(g.m_Scene, m_Data)) rootGameObjects.Add(g);
        }
        public static bool operator ==(Scene a, Scene b) => ReferenceEquals(a.m_Data, b.m_Data);
        public static bool operator !=(Scene a, Scene b) => !ReferenceEquals(a.m_Data, b.m_Data);
        public bool Equals(Scene o) => this == o;
        public override bool Equals(object o) => o is Scene s && this == s;
        public override int GetHashCode() => handle;
        public override string ToString() => name ?? "";
    }

    public static class SceneManager
    {
        static readonly List<SceneData> s_Scenes = new List<SceneData>();
        static int s_NextHandle;
        internal static SceneData Active, DontDestroy;
        static SceneManager() { ResetScenes(); }

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void ResetScenes()
        {
            foreach (SceneData d in s_Scenes) d.isLoaded = false;
            s_Scenes.Clear();
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
            DontDestroy = new SceneData { handle = -1, name = "DontDestroyOnLoad" };
            Active = NewScene("Scene");
        }
        static SceneData NewScene(string name)
        {
            var d = new SceneData { handle = ++s_NextHandle, name = name, path = name };
            s_Scenes.Add(d);
            return d;
        }

        public static int sceneCount => s_Scenes.Count;
        public static int loadedSceneCount => s_Scenes.Count;
        public static int sceneCountInBuildSettings => 0;
        public static Scene GetActiveScene() => new Scene(Active);
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.Data == null || !s_Scenes.Contains(scene.Data)) return false;
            var old = new Scene(Active);
            Active = scene.Data;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(s_Scenes[index]);
        public static Scene GetSceneByName(string name) { foreach (SceneData d in s_Scenes) if (d.name == name || d.path == name) return new Scene(d); return default(Scene); }
        public static Scene GetSceneByPath(string path) => GetSceneByName(path);
        public static Scene GetSceneByBuildIndex(int buildIndex) { foreach (SceneData d in s_Scenes) if (d.buildIndex == buildIndex) return new Scene(d); return default(Scene); }

        public static Scene CreateScene(string sceneName) => CreateScene(sceneName, new CreateSceneParameters(LocalPhysicsMode.None));
        public static Scene CreateScene(string sceneName, CreateSceneParameters parameters)
        {
            foreach (SceneData d in s_Scenes) if (d.name == sceneName) throw new ArgumentException("A scene with the name '" + sceneName + "' already exists.");
            return new Scene(NewScene(sceneName));
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || !scene.IsValid()) { Debug.LogError("MoveGameObjectToScene: invalid GameObject or scene."); return; }
            if ((object)go.m_Transform.m_Parent != null) { Debug.LogError("Gameobject is not a root in a scene"); return; }
            go.m_Scene = scene.Data;
        }
        public static void MergeScenes(Scene sourceScene, Scene destinationScene)
        {
            foreach (GameObject g in sourceScene.GetRootGameObjects()) g.m_Scene = destinationScene.Data;
            UnloadSceneAsync(sourceScene);
        }

        public static Scene LoadScene(string sceneName, LoadSceneParameters parameters)
        {
            if (parameters.loadSceneMode == LoadSceneMode.Single)
                foreach (SceneData d in s_Scenes.ToArray()) Unload(d);
            SceneData nd = NewScene(sceneName);
            var scene = new Scene(nd);
            SceneData prevActive = Active;
            Active = nd;
            try { EngineHost.SceneBuilder?.Invoke(scene); }
            finally
            {
                if (parameters.loadSceneMode == LoadSceneMode.Additive && prevActive != null && s_Scenes.Contains(prevActive)) Active = prevActive;
            }
            if (parameters.loadSceneMode == LoadSceneMode.Single || prevActive == null || !s_Scenes.Contains(prevActive))
            {
                Active = nd;
                activeSceneChanged?.Invoke(new Scene(prevActive), scene);
            }
            sceneLoaded?.Invoke(scene, parameters.loadSceneMode);
            return scene;
        }
        public static void LoadScene(string sceneName) => LoadScene(sceneName, new LoadSceneParameters(LoadSceneMode.Single));
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName, new LoadSceneParameters(mode));
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { LoadScene(sceneName, new LoadSceneParameters(mode)); return new AsyncOperation(); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters parameters) { LoadScene(sceneName, parameters); return new AsyncOperation(); }

        public static AsyncOperation UnloadSceneAsync(Scene scene) { if (scene.Data != null) Unload(scene.Data); return new AsyncOperation(); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));

        static void Unload(SceneData d)
        {
            if (!s_Scenes.Contains(d)) return;
            foreach (GameObject g in new Scene(d).GetRootGameObjects()) CoreWorld.DestroyNow(g);
            s_Scenes.Remove(d);
            d.isLoaded = false;
            if (ReferenceEquals(Active, d)) Active = s_Scenes.Count > 0 ? s_Scenes[0] : null;
            sceneUnloaded?.Invoke(new Scene(d));
        }
    }
}
