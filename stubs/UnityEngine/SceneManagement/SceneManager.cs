// Stand-in for the Unity engine, not the engine: SceneManager over the scenes the host registered
// (Player.RegisterScene); a load reaches 0.9 and, once activation is allowed, activates at the start
// of the next frame, as an unload completes.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene() => new Scene(Player.ActiveScene);

        /// <summary>
        /// The scene new objects join; false for a scene not loaded.
        /// </summary>
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            Player.ActiveScene = scene.m_Data;
            return true;
        }

        /// <summary>
        /// A loading or loaded scene with the path, else an invalid scene.
        /// </summary>
        public static Scene GetSceneByPath(string scenePath) => new Scene(string.IsNullOrEmpty(scenePath) ? null : Player.Scenes.FirstOrDefault(s => s.Path == scenePath));

        public static Scene CreateScene(string sceneName)
        {
            var data = new SceneData(string.Empty) { Name = sceneName };
            Player.Scenes.Add(data);
            return new Scene(data);
        }

        /// <summary>
        /// Moves the source's roots to the destination and removes the source; the destination
        /// becomes active if the source was.
        /// </summary>
        public static void MergeScenes(Scene sourceScene, Scene destinationScene)
        {
            if (!sourceScene.isLoaded || !destinationScene.isLoaded || sourceScene == destinationScene)
            {
                throw new ArgumentException("MergeScenes needs two different loaded scenes.");
            }
            foreach (var root in sourceScene.GetRootGameObjects())
            {
                root.m_Scene = destinationScene.m_Data;
            }
            Remove(sourceScene.m_Data, destinationScene.m_Data);
        }

        public static void LoadScene(string scenePath, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(scenePath, mode);

        /// <summary>
        /// Null, with an error logged, for a path the host did not register. Single mode unloads
        /// every other scene (not the DontDestroyOnLoad one) and makes the new one active.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string scenePath, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (scenePath == null || !Player.SceneBuilders.TryGetValue(scenePath, out var createObjects))
            {
                Debug.LogError($"Scene '{scenePath}' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var data = new SceneData(scenePath) { IsLoaded = false };
            var operation = new AsyncOperation { isDone = false, progress = 0f };
            Player.Scenes.Add(data);
            Player.QueueSceneOperation(() =>
            {
                operation.progress = 0.9f;
                if (!operation.allowSceneActivation)
                {
                    return false;
                }
                var active = Player.ActiveScene;
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var other in Player.Scenes.Where(s => s != data && s.IsLoaded).ToArray())
                    {
                        Remove(other, data);
                    }
                    active = data;
                }
                Player.ActiveScene = data;
                createObjects?.Invoke();
                data.IsLoaded = true;
                Player.ActiveScene = active;
                sceneLoaded?.Invoke(new Scene(data), mode);
                operation.Complete();
                return true;
            });
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string scenePath) => UnloadSceneAsync(GetSceneByPath(scenePath));

        /// <summary>
        /// Destroys the scene's objects at the start of the next frame; throws for an invalid scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid())
            {
                throw new ArgumentException("Scene to unload is invalid.");
            }
            var operation = new AsyncOperation { isDone = false, progress = 0f };
            Player.QueueSceneOperation(() =>
            {
                Remove(scene.m_Data, null);
                operation.Complete();
                return true;
            });
            return operation;
        }

        private static void Remove(SceneData data, SceneData nextActive)
        {
            foreach (var root in new Scene(data).GetRootGameObjects())
            {
                root.DestroyNow();
            }
            data.IsLoaded = false;
            Player.Scenes.Remove(data);
            if (Player.ActiveScene == data)
            {
                Player.ActiveScene = nextActive ?? Player.Scenes.FirstOrDefault(s => s.IsLoaded);
            }
            sceneUnloaded?.Invoke(new Scene(data));
        }
    }
}
