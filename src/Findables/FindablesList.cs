/*
 * An asset of inspector-set id-to-ScriptableObject pairs, searched linearly by id; FindableManager
 * queries an array of these.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scaffold.Findables
{
    [CreateAssetMenu(menuName="Scaffold/Findables/Findable List")]
    public class FindablesList : ScriptableObject
    {
        [System.Serializable]
        private struct FindableItem
        {
            public string m_Id;
            public ScriptableObject m_Object;
        }

        [SerializeField] private FindableItem[] m_ScriptableObjects;

        public int Count => m_ScriptableObjects.Length;

        public IEnumerable<string> AllIds => m_ScriptableObjects.Select((so) => so.m_Id);

        public IEnumerable<ScriptableObject> AllItems => m_ScriptableObjects.Select((so) => so.m_Object);

        public bool TryGet(string id, out ScriptableObject findable)
        {
            findable = Get(id);
            return findable != null;
        }

        /// <summary>
        /// Returns the first entry with a matching id. If that entry's object is null, the result
        /// is null, and TryGet reports not found even when a later entry has the same id.
        /// </summary>
        public ScriptableObject Get(string id)
        {
            return
                m_ScriptableObjects
                    .Where((item) => item.m_Id == id)
                    .Select((item) => item.m_Object)
                    .FirstOrDefault();
        }
    }
}
