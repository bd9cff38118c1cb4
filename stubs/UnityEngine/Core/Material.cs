// Stand-in for the Unity engine, not the engine: Material, a shader's settings (its float
// properties by id), Shader's property ids and the stencil CompareFunction (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();

        internal Material()
        {
        }

        /// <summary>
        /// A copy of the source's properties.
        /// </summary>
        public Material(Material source)
        {
            m_Floats = new Dictionary<int, float>(source.m_Floats);
        }

        public void SetFloat(int nameID, float value) => m_Floats[nameID] = value;

        public void SetInt(string name, int value) => SetFloat(Shader.PropertyToID(name), value);
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> ms_Ids = new Dictionary<string, int>();

        /// <summary>
        /// The same id for the same name, for the whole run.
        /// </summary>
        public static int PropertyToID(string name) => ms_Ids.TryGetValue(name, out int id) ? id : ms_Ids[name] = ms_Ids.Count + 1;
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction
    {
        Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always,
    }
}
