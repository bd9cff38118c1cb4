/*
 * Holds either a direct GameObject or an id string that is looked up lazily through the
 * IFindableManager service, and lets callers read the result as a GameObject, a Transform or any
 * component. The GameObject getter resolves the id only while no object is held and stores what it
 * finds; Get<T>, Transform and both implicit conversions all go through that getter.
 */
using System;
using UnityEngine;

namespace Scaffold.Findables
{
    /// <summary>
    /// Reference to a GameObject, allowing for a reference to a findable GO or
    /// a specific one.
    /// </summary>
    [System.Serializable]
    public struct GameObjectRef
    {
        public GameObjectRef(string findableId)
        {
            m_GameObject = null;
            m_Id = findableId;
        }

        public GameObjectRef(GameObject go)
        {
            m_GameObject = go;
            m_Id = null;
        }

        public static implicit operator GameObject(GameObjectRef gor) => gor.GameObject;
        public static implicit operator Transform(GameObjectRef gor) => gor.Transform;

        [SerializeField] private GameObject m_GameObject;
        [SerializeField] private string m_Id;// empty means unset

        public GameObject GameObject
        {
            get
            {
                // Unity's overloaded == treats a destroyed object as null, so it triggers a fresh
                // lookup by id. Whitespace-only ids count as unset.
                if (m_GameObject == null && !string.IsNullOrWhiteSpace(m_Id))
                {
                    // The result is stored in whichever struct copy the getter runs on, so the
                    // implicit operators, which receive a copy, don't keep it.
                    m_GameObject = Services.Get<IFindableManager>()?.GetGameObject(m_Id);
                }
                return m_GameObject;
            }
        }

        public Transform Transform => Get<Transform>();
        public T Get<T>()
        {
            var go = GameObject;
            if (go == null) { return default; }

            if (!go.TryGetComponent<T>(out var comp)) { return default; }

            return comp;
        }
    }
}
