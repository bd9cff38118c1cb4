// Stand-in for the Unity engine, not the engine: UnityEngine.EventSystems.EventSystem and the
// selection events (UGUI).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public GameObject selectedObject => m_EventSystem.currentSelectedGameObject;
    }

    /// <summary>
    /// Holds the selected object. The first enabled system is current.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> ms_Systems = new List<EventSystem>();
        private GameObject m_CurrentSelected;
        private bool m_Selecting;

        public static EventSystem current => ms_Systems.Count > 0 ? ms_Systems[0] : null;

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        public bool alreadySelecting => m_Selecting;

        /// <summary>
        /// The previous object's active and enabled IDeselectHandlers hear of the change first.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_Selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }

            if (selected == m_CurrentSelected)
            {
                return;
            }

            m_Selecting = true;
            try
            {
                if (m_CurrentSelected != null)
                {
                    var eventData = new BaseEventData(this);
                    foreach (IDeselectHandler handler in m_CurrentSelected.GetComponents<IDeselectHandler>())
                    {
                        if (!(handler is Behaviour behaviour) || behaviour.isActiveAndEnabled)
                        {
                            handler.OnDeselect(eventData);
                        }
                    }
                }
                m_CurrentSelected = selected;
            }
            finally
            {
                m_Selecting = false;
            }
        }

        protected override void OnEnable()
        {
            ms_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            ms_Systems.Remove(this);
        }
    }
}
