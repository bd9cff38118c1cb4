/*
 * Steers directional UI navigation using per-direction settings on each widget. When the
 * EventSystem sends a move, OnMove asks FindNext for a target and raises the matching direction
 * event with the outcome. It then moves the selection there, or keeps it here and consumes the
 * move. FindNext follows a chain: at each step it reads the mode of the widget it has reached. It
 * either picks the next widget automatically among active selectables or takes that widget's
 * explicit target, and it skips widgets that are not navigable until it finds one, runs out or
 * loops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Scaffold.UI
{
    [RequireComponent(typeof(UISelectable))]
    public class UINavigable : MonoBehaviour, IMoveHandler
    {
        public class NavigationResult
        {
            public UINavigable Start { get; set; }

            public MoveDirection Direction { get; set; }

            public UISelectable Result { get; set; }
        }
        
        public enum Modes
        {
            Automatic,
            Explicit,
        }
        
        /// <summary>
        /// Each event starts with an empty handler, so it is never null even when nothing
        /// subscribes.
        /// </summary>
        public event Action<NavigationResult> LeftNavigated = (_)=>{};
        public event Action<NavigationResult> RightNavigated = (_)=>{};
        public event Action<NavigationResult> UpNavigated = (_)=>{};
        public event Action<NavigationResult> DownNavigated = (_)=>{};
        
        [SerializeField]
        private DirectionConfig m_Left;

        [SerializeField]
        private DirectionConfig m_Right;

        [SerializeField]
        private DirectionConfig m_Up;

        [SerializeField]
        private DirectionConfig m_Down;

        private UISelectable m_Selectable;


        /// <summary>
        /// Any direction other than the four arrows, such as MoveDirection.None, throws before any
        /// event is raised.
        /// </summary>
        public void OnMove(AxisEventData eventData)
        {
            var direction = eventData.moveDir;
            var selectable = FindNext(direction);
            
            var evt = GetNavigatedEvent(direction);
            evt?.Invoke(new NavigationResult
            {
                Start = this,
                Direction = direction,
                Result = selectable,
            });
            
            // When no target is found, the selection is pinned to this widget and the event is
            // marked used. Listeners have already heard of the attempt with a null Result.
            if (selectable != null)
            {
                selectable.OnNavigatedTo(eventData);
                eventData.selectedObject = selectable.gameObject;
            }
            else
            {
                eventData.selectedObject = gameObject;
                eventData.Use();
            }
        }

        public UISelectable Selectable
        {
            // Caches the UISelectable that RequireComponent keeps on this object, and fetches it
            // again if the cached one has been destroyed.
            get => m_Selectable = m_Selectable != null ? m_Selectable : GetComponent<UISelectable>();
        }

        /// <summary>
        /// Because DirectionConfig is a struct, these setters write into the field itself. Copying
        /// m_Left into a local and changing that would leave the component unchanged.
        /// </summary>
        public Modes LeftMode
        {
            get => m_Left.m_Mode;
            set => m_Left.m_Mode = value;
        }

        public UISelectable LeftTarget
        {
            get => m_Left.m_Target;
            set => m_Left.m_Target = value;
        }
        
        public Modes RightMode
        {
            get => m_Right.m_Mode;
            set => m_Right.m_Mode = value;
        }

        public UISelectable RightTarget
        {
            get => m_Right.m_Target;
            set => m_Right.m_Target = value;
        }
        
        public Modes UpMode
        {
            get => m_Up.m_Mode;
            set => m_Up.m_Mode = value;
        }

        public UISelectable UpTarget
        {
            get => m_Up.m_Target;
            set => m_Up.m_Target = value;
        }
        
        public Modes DownMode
        {
            get => m_Down.m_Mode;
            set => m_Down.m_Mode = value;
        }

        public UISelectable DownTarget
        {
            get => m_Down.m_Target;
            set => m_Down.m_Target = value;
        }

        /// <summary>
        /// Setting Explicit everywhere with no targets makes every direction find nothing, because
        /// a null explicit target ends the search.
        /// </summary>
        public void SetAllModes(Modes mode)
        {
            LeftMode = mode;
            RightMode = mode;
            UpMode = mode;
            DownMode = mode;
        }
        
        public UISelectable FindLeft() => FindNext(MoveDirection.Left);

        public UISelectable FindRight() => FindNext(MoveDirection.Right);

        public UISelectable FindUp() => FindNext(MoveDirection.Up);

        public UISelectable FindDown() => FindNext(MoveDirection.Down);

        /// <summary>
        /// Each step uses the mode of the widget currently reached, not this widget's. For example,
        /// suppose A's Right is Explicit and points at B, B is not navigable, and B's Right is
        /// Automatic and finds C, which is navigable: the result is C. AllEnabled is a deferred
        /// LINQ query, so activity is checked whenever it is enumerated.
        /// </summary>
        public UISelectable FindNext(MoveDirection direction)
        {
            var current = Selectable;
            IEnumerable<UISelectable> selectables = UISelectable.AllEnabled;
            var visited = new HashSet<UISelectable>();
            
            while (current != null)
            {
                var nav = current.GetComponent<UINavigable>();
                switch (nav.GetMode(direction))
                {
                    case Modes.Automatic:
                        current = NavigationHelper.FindInDirection(current, direction, selectables);
                        break;

                    case Modes.Explicit:
                        current = nav.GetTarget(direction);
                        break;
                }

                // Coming back to the start, or to a widget already passed, means the chain looped,
                // so there is no target.
                if (current == null || current == Selectable || !visited.Add(current))
                    return null;
                
                if (NavigationHelper.IsNavigable(current))
                    return current;
            }

            return null;
        }
        
        /// <summary>
        /// Returns the mode for one of the four directions and throws for any other value.
        /// GetTarget and GetNavigatedEvent follow the same pattern.
        /// </summary>
        private Modes GetMode(MoveDirection direction)
        {
            return direction switch
            {
                MoveDirection.Left => m_Left.m_Mode,
                MoveDirection.Right => m_Right.m_Mode,
                MoveDirection.Up => m_Up.m_Mode,
                MoveDirection.Down => m_Down.m_Mode,
                _ => throw new ArgumentOutOfRangeException(nameof(direction), direction, null),
            };
        }

        private UISelectable GetTarget(MoveDirection direction)
        {
            return direction switch
            {
                MoveDirection.Left => m_Left.m_Target,
                MoveDirection.Right => m_Right.m_Target,
                MoveDirection.Up => m_Up.m_Target,
                MoveDirection.Down => m_Down.m_Target,
                _ => throw new ArgumentOutOfRangeException(nameof(direction), direction, null),
            };
        }

        private Action<NavigationResult> GetNavigatedEvent(MoveDirection direction)
        {
            return direction switch
            {
                MoveDirection.Left => LeftNavigated,
                MoveDirection.Right => RightNavigated,
                MoveDirection.Up => UpNavigated,
                MoveDirection.Down => DownNavigated,
                _ => throw new ArgumentOutOfRangeException(nameof(direction), direction, null),
            };
        }
        
        /// <summary>
        /// Per-direction setting: in Explicit mode the search jumps to m_Target, and in Automatic
        /// mode m_Target is ignored.
        /// </summary>
        [Serializable]
        private struct DirectionConfig
        {
            public Modes m_Mode;
            public UISelectable m_Target;
        }
    }
}
