// Stand-in for Unity's SceneManager and Scene: keeps the scenes the host loads, in load order; a
// single load tears the previous scenes' objects down.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string sceneName) => name = sceneName;

        public string name { get; }
        public bool isLoaded => name != null && SceneManager.Loaded.Contains(name);
    }

    public static class SceneManager
    {
        internal static readonly List<string> Loaded = new List<string>();

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= Loaded.Count) throw new ArgumentException("Index out of bounds");
            return new Scene(Loaded[index]);
        }

        public static Scene GetSceneByName(string name) => Loaded.Contains(name) ? new Scene(name) : default;

        public static Scene GetActiveScene() => Loaded.Count == 0 ? default : new Scene(Loaded[0]);

        /// <summary>
        /// Applies at once, unlike Unity, where LoadScene finishes loading the scene only in the
        /// next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                StandIn.Engine.TearDownScenes();
                Loaded.Clear();
            }
            Loaded.Add(sceneName);
        }
    }
}
