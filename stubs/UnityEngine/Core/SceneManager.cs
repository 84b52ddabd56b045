// Stand-in for the Unity engine's UnityEngine.SceneManagement. Scenes are not written: loading a
// scene runs what the start registered under its name (SceneManager.Register). Single mode ends the
// roots that DontDestroyOnLoad did not keep; Additive keeps them. Loads happen on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        public string name;
        public bool isLoaded;
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name => data?.name;

        public bool isLoaded => data != null && data.isLoaded;

        public bool IsValid() => data != null;

        public GameObject[] GetRootGameObjects()
        {
            // This returns the roots even when the scene is not loaded, where Unity throws an
            // ArgumentException.
            SceneData self = data;
            return GameObject.All.Where(g => g.transform.parent == null && g.scene.data == self).ToArray();
        }
    }

    public static class SceneManager
    {
        private sealed class Request
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation operation;
            public bool unload;
        }

        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<SceneData> loaded = new List<SceneData>();
        private static readonly List<Request> requests = new List<Request>();
        private static SceneData active = new SceneData { name = "", isLoaded = true };

        internal static readonly SceneData DontDestroyData = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };

        internal static Scene DontDestroyScene => new Scene(DontDestroyData);

        internal static SceneData ActiveSceneData => active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Registers what a scene holds: the action creates its root objects and components.</summary>
        public static void Register(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        public static Scene GetActiveScene() => new Scene(active);

        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name));

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            requests.Add(new Request { name = sceneName, mode = mode, operation = new AsyncOperation() });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var request = new Request { name = sceneName, mode = mode, operation = new AsyncOperation() };
            requests.Add(request);
            return request.operation;
        }

        /// <summary>
        /// Any loaded scene, including the last one, is unloaded here; Unity does not support
        /// unloading the last loaded scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var request = new Request { name = sceneName, unload = true, operation = new AsyncOperation() };
            requests.Add(request);
            return request.operation;
        }

        internal static void Tick()
        {
            foreach (Request request in requests.ToArray())
            {
                request.operation.progress = 0.9f;
                if (!request.operation.allowSceneActivation) continue;
                requests.Remove(request);
                if (request.unload) Unload(request.name);
                else Load(request.name, request.mode);
                request.operation.Complete();
            }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData scene in loaded.ToArray())
                {
                    Unload(scene.name);
                }
            }
            var data = new SceneData { name = name, isLoaded = true };
            loaded.Add(data);
            SceneData previous = active;
            active = data;
            build();
            // Each load is logged here, which Unity does not do.
            Debug.Log("Scene loaded: " + name);
            if (mode == LoadSceneMode.Additive && previous.isLoaded) active = previous;
            sceneLoaded?.Invoke(new Scene(data), mode);
        }

        private static void Unload(string name)
        {
            SceneData data = loaded.FirstOrDefault(s => s.name == name);
            if (data == null) return;
            foreach (GameObject root in new Scene(data).GetRootGameObjects())
            {
                root.DestroyNow();
            }
            data.isLoaded = false;
            loaded.Remove(data);
        }

        internal static void Reset()
        {
            loaded.Clear();
            requests.Clear();
            active = new SceneData { name = "", isLoaded = true };
        }
    }
}
