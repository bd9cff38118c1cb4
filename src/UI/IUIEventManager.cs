using UnityEngine;
using UnityEngine.UI;
using System;

namespace Scaffold.UI
{
    /// <summary>
    /// Enables connections of standard UI navigation events to respond to things
    /// like controller or keyboard input.
    /// </summary>
    public interface IUIEventManager
    {
        #region Delegates

        /// <summary>
        /// Fires when a Cancel event has been sent by the user (i.e. pressing 
        /// ESC key).
        /// </summary>
        /// <param name="isHandled">
        /// Caller should set this to true if the event has been handled by
        /// processing this delegate.
        /// </param>
        public delegate void CancelledDelegate(ref bool isHandled);

        #endregion

        #region Actions

        /// <summary>
        /// Perform click action set to back button on UI.
        /// </summary>
        bool PerformCancel();

        /// <summary>
        /// Perform click action set to previous button on UI.
        /// </summary>
        void PerformPrevious();

        /// <summary>
        /// Perform click action set to next button on UI.
        /// </summary>
        void PerformNext();

        #endregion

        #region Events

        /// <summary>
        /// Occurs when a Cancel event has been sent by the user (i.e. pressing 
        /// ESC key).
        /// </summary>
        event CancelledDelegate Cancelled;

        /// <summary>
        /// Occurs when a previous menu event is sent by the user.
        /// </summary>
        event Action Previous;
        
        /// <summary>
        /// Occurs when a next menu event is sent by the user.
        /// </summary>
        event Action Next;

        #endregion
    
    }
}
