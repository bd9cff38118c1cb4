// Stand-in for the Unity engine, not the engine: the host's pointer, submit and move, sent to the
// current event system's objects as UGUI's input module sends them.
using System;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static partial class Player
    {
        /// <summary>
        /// Moves the pointer onto target (null: off every object): exits go to the old object and
        /// its parents below the first parent the two share, then enters to the new ones. The mouse
        /// moves to the centre of the target's rect.
        /// </summary>
        public static void PointerEnter(GameObject target)
        {
            var system = EventSystem.current;
            var old = system?.m_PointerEnter;
            if (system == null || old == target)
            {
                return;
            }
            var data = new PointerEventData(system) { pointerEnter = target };
            Transform common = null;
            for (var t = target?.transform; t != null && common == null; t = t.parent)
            {
                common = old != null && old.transform.IsChildOf(t) ? t : null;
            }
            Climb(old, common, (IPointerExitHandler h) => h.OnPointerExit(data));
            system.m_PointerEnter = target;
            if (target != null && target.transform is RectTransform rect && Mouse.current != null)
            {
                var corners = new Vector3[4];
                rect.GetWorldCorners(corners);
                Mouse.current.position.m_Value = (Vector2)((corners[0] + corners[2]) * 0.5f);
            }
            Climb(target, common, (IPointerEnterHandler h) => h.OnPointerEnter(data));
        }

        /// <summary>
        /// Presses on the object the pointer is over: the selection is cleared unless that object
        /// handles selection and is selected; the first parent up that handles it gets the down.
        /// </summary>
        public static void PointerDown()
        {
            var system = EventSystem.current;
            if (system == null)
            {
                return;
            }
            var over = system.m_PointerEnter;
            var data = new PointerEventData(system) { pointerEnter = over };
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(over) != system.currentSelectedGameObject)
            {
                system.SetSelectedGameObject(null, data);
            }
            system.m_PointerPress = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(data))
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
        }

        /// <summary>
        /// Releases: the pressed object gets the up, and a click too when the pointer is still over it.
        /// </summary>
        public static void PointerUp()
        {
            var system = EventSystem.current;
            var pressed = system?.m_PointerPress;
            if (system == null || pressed == null)
            {
                return;
            }
            system.m_PointerPress = null;
            var data = new PointerEventData(system) { pointerEnter = system.m_PointerEnter };
            ExecuteEvents.Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            if (pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(system.m_PointerEnter))
            {
                ExecuteEvents.Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
            }
        }

        /// <summary>
        /// Moves the pointer onto target, then presses and releases.
        /// </summary>
        public static void Click(GameObject target)
        {
            PointerEnter(target);
            PointerDown();
            PointerUp();
        }

        /// <summary>
        /// Sends a submit to the selected object.
        /// </summary>
        public static void Submit()
        {
            var system = EventSystem.current;
            if (system != null)
            {
                var data = new BaseEventData(system);
                ExecuteEvents.Execute<ISubmitHandler>(system.currentSelectedGameObject, h => h.OnSubmit(data));
            }
        }

        /// <summary>
        /// Sends a move in the direction to the selected object.
        /// </summary>
        public static void Move(MoveDirection direction)
        {
            var system = EventSystem.current;
            if (system != null)
            {
                var data = new AxisEventData(system) { moveDir = direction };
                ExecuteEvents.Execute<IMoveHandler>(system.currentSelectedGameObject, h => h.OnMove(data));
            }
        }

        private static void Climb<T>(GameObject from, Transform stop, Action<T> send)
        {
            for (var t = from?.transform; t != null && t != stop; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, send);
            }
        }
    }
}
