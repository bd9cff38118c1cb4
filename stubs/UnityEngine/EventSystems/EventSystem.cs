// Stand-in for the Unity engine, not the engine: UnityEngine.EventSystems.EventSystem and the
// selection events (UGUI); pointer, submit and move events are in Events.cs.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public bool used { get; private set; }

        public void Use() => used = true;

        /// <summary>
        /// Setting it selects the object in the event system this data came from.
        /// </summary>
        public GameObject selectedObject
        {
            get => m_EventSystem.currentSelectedGameObject;
            set => m_EventSystem.SetSelectedGameObject(value, this);
        }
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
        /// The object the host's pointer is over, and the one it pressed (see Player.PointerEnter).
        /// </summary>
        internal GameObject m_PointerEnter, m_PointerPress;

        public bool IsPointerOverGameObject() => m_PointerEnter != null;

        /// <summary>
        /// The active raycast-target graphics under a canvas whose world rect holds the position,
        /// topmost (last drawn) first; a CanvasGroup that does not block raycasts hides its graphics.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var corners = new Vector3[4];
            var p = eventData.position;
            foreach (var graphic in Player.Roots().SelectMany(r => r.GetComponentsInChildren<UI.Graphic>()).Reverse())
            {
                if (graphic.raycastTarget && graphic.isActiveAndEnabled && graphic.transform is RectTransform rect && graphic.GetComponentInParent<Canvas>() != null
                    && graphic.GetComponentsInParent<CanvasGroup>().All(g => g.blocksRaycasts))
                {
                    rect.GetWorldCorners(corners);
                    if (p.x >= corners[0].x && p.x <= corners[2].x && p.y >= corners[0].y && p.y <= corners[2].y)
                    {
                        raycastResults.Add(new RaycastResult { gameObject = graphic.gameObject });
                    }
                }
            }
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        /// <summary>
        /// The previous object's active and enabled IDeselectHandlers hear of the change first,
        /// then the new object's ISelectHandlers.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData eventData)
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
                ExecuteEvents.Execute<IDeselectHandler>(m_CurrentSelected, h => h.OnDeselect(eventData));
                m_CurrentSelected = selected;
                ExecuteEvents.Execute<ISelectHandler>(m_CurrentSelected, h => h.OnSelect(eventData));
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
