// Stand-in for the Unity engine, not the engine: the UGUI event interfaces and data for pointer,
// submit and move events, and ExecuteEvents' sending of them to an object's enabled handlers.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public interface IMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }

    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None,
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        /// <summary>
        /// The object the pointer entered last.
        /// </summary>
        public GameObject pointerEnter { get; set; }


        public Vector2 position { get; set; }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public MoveDirection moveDir { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    /// <summary>
    /// Sends an event as UGUI's ExecuteEvents does: to every handler on the object whose behaviour
    /// is active and enabled; a handler's exception is logged.
    /// </summary>
    internal static class ExecuteEvents
    {
        public static bool Execute<T>(GameObject target, Action<T> send)
        {
            var handlers = Handlers<T>(target);
            foreach (var handler in handlers)
            {
                try
                {
                    send(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Length > 0;
        }

        /// <summary>
        /// The object's handlers of T whose behaviour is active and enabled.
        /// </summary>
        private static T[] Handlers<T>(GameObject target)
        {
            return target == null ? new T[0] : target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
        }

        /// <summary>
        /// The first object from target up its parents with a handler of T.
        /// </summary>
        public static GameObject GetEventHandler<T>(GameObject target)
        {
            for (var t = target == null ? null : target.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Length > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Sends to the first object up the parents that handles T; returns it, or null.
        /// </summary>
        public static GameObject ExecuteHierarchy<T>(GameObject target, Action<T> send)
        {
            var handler = GetEventHandler<T>(target);
            Execute(handler, send);
            return handler;
        }
    }
}
