// Stand-in for the Unity engine, not the engine: a scene is a named set of root objects (no scene
// files exist; the code the host registered for its path creates the objects).
using System.Linq;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        public SceneData(string path)
        {
            Path = path ?? string.Empty;
            Name = System.IO.Path.GetFileNameWithoutExtension(Path);
        }

        public string Name;

        public string Path;

        public bool IsLoaded = true;
    }

    public struct Scene : System.IEquatable<Scene>
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public string name => m_Data?.Name;

        public string path => m_Data?.Path;

        public bool isLoaded => IsValid() && m_Data.IsLoaded;

        /// <summary>
        /// True while the scene is loading or loaded in this run (or is the DontDestroyOnLoad scene).
        /// </summary>
        public bool IsValid() => m_Data != null && (Player.Scenes.Contains(m_Data) || m_Data == Player.DontDestroyOnLoadScene);

        public GameObject[] GetRootGameObjects()
        {
            var data = m_Data;
            return Player.Roots().Where(g => g.m_Scene == data).ToArray();
        }

        public bool Equals(Scene other) => m_Data == other.m_Data;

        public override bool Equals(object other) => other is Scene scene && Equals(scene);

        public override int GetHashCode() => m_Data?.GetHashCode() ?? 0;

        public static bool operator ==(Scene a, Scene b) => a.m_Data == b.m_Data;

        public static bool operator !=(Scene a, Scene b) => a.m_Data != b.m_Data;
    }
}
