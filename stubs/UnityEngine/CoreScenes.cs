// Stand-in for the Unity engine (UnityEngine.SceneManagement): Scene, SceneManager (create, find, set active, move objects).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public int handle; public string name; public bool isLoaded = true;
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
    public struct Scene : IEquatable<Scene>
    {
        readonly SceneData m_Data;
        internal Scene(SceneData d) { m_Data = d; }
        internal SceneData Data => m_Data;
        public int handle => m_Data?.handle ?? 0;
        public string name => m_Data?.name;
        public bool IsValid() => m_Data != null && m_Data.isLoaded;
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

        internal static void ResetScenes()
        {
            foreach (SceneData d in s_Scenes) d.isLoaded = false;
            s_Scenes.Clear();
            DontDestroy = new SceneData { handle = -1, name = "DontDestroyOnLoad" };
            Active = NewScene("Scene");
        }
        static SceneData NewScene(string name)
        {
            var d = new SceneData { handle = ++s_NextHandle, name = name };
            s_Scenes.Add(d);
            return d;
        }
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.Data == null || !s_Scenes.Contains(scene.Data)) return false;
            Active = scene.Data;
            return true;
        }
        /// <summary>
        /// Only an exact name match is found in this stub, while Unity's lookup also accepts a
        /// scene path.
        /// </summary>
        public static Scene GetSceneByName(string name) { foreach (SceneData d in s_Scenes) if (d.name == name) return new Scene(d); return default(Scene); }

        public static Scene CreateScene(string sceneName)
        {
            foreach (SceneData d in s_Scenes) if (d.name == sceneName) throw new ArgumentException("A scene with the name '" + sceneName + "' already exists.");
            return new Scene(NewScene(sceneName));
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || !scene.IsValid()) { Debug.LogError("MoveGameObjectToScene: invalid GameObject or scene."); return; }
            // A non-root object is only logged here and stays where it is, while Unity throws an
            // ArgumentException for it.
            if ((object)go.m_Transform.m_Parent != null) { Debug.LogError("Gameobject is not a root in a scene"); return; }
            go.m_Scene = scene.Data;
        }
    }
}
