// Stand-in for the Unity engine, not the engine: the host's scenes, each a path registered with the
// code that creates its objects, loaded and unloaded at the start of the frames that follow.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Player
    {
        private static readonly List<Func<bool>> ms_SceneOperations = new List<Func<bool>>();

        /// <summary>
        /// The registered scene paths and the code creating each scene's objects.
        /// </summary>
        internal static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

        /// <summary>
        /// The scenes loading or loaded in this run, in load order.
        /// </summary>
        internal static readonly List<SceneData> Scenes = new List<SceneData>();

        /// <summary>
        /// Registers a scene path, as a build lists it, with the code that creates its objects; the
        /// code runs when the scene activates, and the objects it creates join that scene.
        /// </summary>
        public static void RegisterScene(string path, Action createObjects) => SceneBuilders[path] = createObjects;

        /// <summary>
        /// A step of a load or unload, run at the start of each frame until it returns true.
        /// </summary>
        internal static void QueueSceneOperation(Func<bool> step) => ms_SceneOperations.Add(step);

        internal static void ResetScenes()
        {
            Scenes.Clear();
            Scenes.Add(ActiveScene);
            ms_SceneOperations.Clear();
            FrameStarted -= StepSceneOperations;
            FrameStarted += StepSceneOperations;
        }

        private static void StepSceneOperations()
        {
            foreach (var step in ms_SceneOperations.ToArray())
            {
                if (step())
                {
                    ms_SceneOperations.Remove(step);
                }
            }
        }
    }
}
