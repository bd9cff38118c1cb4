/*
 * Marks an object as findable by a string id: on Start it registers itself with the findable
 * manager service, and on OnDestroy it unregisters. The id is m_FindableId, or the stored guid
 * when that is blank.
 */
using UnityEngine;

namespace Scaffold.Findables
{
    [AddComponentMenu("Scaffold/Findables/Findable")]
    public class Findable : MonoBehaviour
    {
        [SerializeField] private string m_FindableId;
        [SerializeField] private SerialisableGuid m_Guid;
        [SerializeField] private GameObject m_Target;

        ServiceRef<IFindableManager> m_FindableManager;

        /// <summary>
        /// While not playing, a blank guid is replaced with a new one, so an instance without an
        /// explicit id still has a key.
        /// </summary>
        protected void OnValidate()
        {
            if (string.IsNullOrWhiteSpace(m_Guid))
            {
                NewGuid();
            }
        }

        protected void Start()
        {
            if (m_FindableManager.Ref == null)
            {
                Log.Warning($"Unable to register findable: <b>{name}</b>", this);
            }

            m_FindableManager.Ref?.Register(this);
        }

        protected void OnDestroy()
        {
            m_FindableManager.Ref?.Unregister(this);
        }

        /// <summary>
        /// Registration and unregistration both key on this value, so it must not change between
        /// Start and OnDestroy.
        /// </summary>
        public string Id
        {
            get
            {
                if (string.IsNullOrWhiteSpace(m_FindableId))
                {
                    return m_Guid;
                }

                return m_FindableId;
            }
        }

        public GameObject Target => m_Target.Ref() ?? gameObject;

        private void NewGuid()
        {
            if (!Application.isPlaying)
            {
                m_Guid = System.Guid.NewGuid();
            }
        }
    }
}
