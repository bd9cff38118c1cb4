// Stand-in for the Unity engine, not the engine: ScriptableObject assets with their messages.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => CreateInstance(type, null);

        /// <summary>
        /// A loaded asset gets its serialised fields before Awake and OnEnable, as the engine's
        /// loader does.
        /// </summary>
        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> load)
        {
            var asset = (ScriptableObject)Player.Create(type);
            asset.name = string.Empty;
            load?.Invoke(asset);
            Player.Register(asset);
            Player.Call(asset, "Awake");
            Player.Call(asset, "OnEnable");
            return asset;
        }

        internal override void DestroyNow()
        {
            if (!m_IsDestroyed)
            {
                Player.Call(this, "OnDisable");
                Player.Call(this, "OnDestroy");
                base.DestroyNow();
                Player.Unregister(this);
            }
        }
    }

    /// <summary>
    /// Text file asset: Resources.Load gives one for a .txt, .csv, .json or .bytes file.
    /// </summary>
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}
