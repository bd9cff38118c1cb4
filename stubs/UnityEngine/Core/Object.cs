// Stand-in for the Unity engine, not the engine: UnityEngine.Object with Unity's null rule.
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61,
    }

    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        private static int ms_NextInstanceId = 1;
        private readonly int m_InstanceId = ms_NextInstanceId++;
        private string m_Name;
        internal bool m_IsDestroyed;

        public virtual string name
        {
            get => m_Name ?? string.Empty;
            set => m_Name = value;
        }

        public HideFlags hideFlags { get; set; }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj != null)
            {
                Player.QueueDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (obj != null)
            {
                obj.DestroyNow();
            }
        }

        /// <summary>
        /// Copies the object (a component copies its game object with its children) under the
        /// parent, and returns the copy of the original.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Cloner.Clone(original, parent, instantiateInWorldSpace);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
            {
                // For an object under a parent this moves its whole root to the DontDestroyOnLoad
                // scene, whereas Unity accepts only root game objects and leaves a child where it
                // is with a warning.
                go.transform.root.gameObject.m_Scene = Player.DontDestroyOnLoadScene;
            }
        }

        internal virtual void DestroyNow()
        {
            m_IsDestroyed = true;
        }

        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_IsDestroyed;

        public override int GetHashCode() => m_InstanceId;

        public override string ToString() => $"{name} ({GetType().FullName})";

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_IsDestroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_IsDestroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => obj != null;
    }
}
