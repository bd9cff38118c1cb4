using UnityEngine;

namespace Scaffold.UIScreens
{
    /// <summary>
    /// UI screens are the atomic, non modal screens of the core app UI. A screen
    /// may potentially open after another or before a modal, depending on
    /// instructions given to the IScreenDirector component.
    /// </summary>
    public interface IUIScreenView
    {
        /// <summary>
        /// Get the screen ID of the UI screen. The ID is used to return to
        /// a specific screen when instructions are processed by the screen
        /// manager.
        /// </summary>
        string Id { get; }

        /// <summary>Get the layer index this view belongs to.</summary>
        int LayerId { get; }

        /// <summary>
        /// True if screen permits opening (not animating or transitioning.)
        /// </summary>
        bool CanOpen { get; }

        /// <summary>True if UI element is presently shown in view.</summary>
        bool IsShown { get; }

        /// <summary>True if UI element is focused by the player.</summary>
        bool IsFocused { get; }

        /// <summary>
        /// True if UI is currently transitioning into and out of focus.
        /// </summary>
        bool IsTransitioning { get; }

        /// <summary>
        /// True if UI is currently transitioning into focus.
        /// </summary>
        bool IsTransitioningIn { get; }

        /// <summary>
        /// True if UI is currently transitioning out of focus.
        /// </summary>
        bool IsTransitioningOut { get; }
    
        /// <summary>
        /// Open the UI screen, given prevailing conditions.
        /// </summary>
        bool Open(bool canPop = true);

        /// <summary>Close the screen, if it allows it.</summary>
        bool Close();

        /// <summary>
        /// Shows this UI element in view. Has no effect if this element is
        /// already shown.
        /// </summary>
        /// <param name="immediate">
        /// Should the element be immediately shown? Otherwise will appear in
        /// appropriate time from configured logic.
        /// </param>
        /// <param name="force">To show regardless of UI livestate.</param>
        internal bool Show(bool immediate = false, bool force = false);
        
        /// <summary>
        /// Hides this UI element from view. Has no effect if this element is
        /// already hidden.
        /// </summary>
        /// <param name="immediate">Should the element be immediately hidden?
        /// Otherwise will appear in 
        /// appropriate time from configured logic.</param>
        /// <param name="force">To hide regardless of UI livestate.</param>
        internal bool Hide(bool immediate = false, bool force = false);
    
        /// <summary>
        /// Focus on the UI element (bring into focus).
        /// If UI element isn't shown, then it will be instantly shown.
        /// </summary>
        /// <param name="immediate">
        /// Immediately execute the focus, otherwise waits the set amount of time
        /// specified in UI element's configuration.
        /// </param>
        /// <param name="force">To focus regardless of UI livestate.</param>
        internal void Focus(bool immediate = false, bool force = false);

        /// <summary>
        /// Remove focus from the UI element.
        /// </summary>
        /// <param name="immediate">
        /// Immediately execute the focus, otherwise waits the set amount of time
        /// specified in UI element's configuration. 
        /// </param>
        /// <param name="force">To unfocus regardless of UI livestate.</param>
        internal void Unfocus(bool immediate = false, bool force = false);
        
        /// <summary>
        /// Makes best guess attempt at a UI element to focus on. This method
        /// traverses the UI hierarchy in depth-first order until it finds the
        /// first element that accepts a selection event. If nothing can be
        /// focused, it will wait until UIScreenController.FrameUpdate() finds
        /// something focusable.
        /// </summary>
        /// <remarks>
        /// It is recommended to call this when configuring your UI. Controls
        /// are much improved.
        /// </remarks>
        bool EnsureItemFocused();

        #region Events

        /// <summary>
        /// Invoked when the transition to showing this UI screen is starting.
        /// </summary>
        event System.Action<IUIScreenView> Showing;

        /// <summary>
        /// Invoked when the transition to showing this UI screen has ended.
        /// </summary>
        event System.Action<IUIScreenView> Shown;

        /// <summary>
        /// Invoked when the transition to hiding this UI screen has started.
        /// </summary>
        event System.Action<IUIScreenView> Hiding;

        /// <summary>
        /// Invoked when the transition to hiding this UI screen has ended.
        /// </summary>
        event System.Action<IUIScreenView> Hidden;

        /// <summary>
        /// Invoked when the UI element becomes focused (comes into focus).
        /// </summary>
        event System.Action<IUIScreenView> Focused;
        
        /// <summary>
        /// Invoked when the UI element becomes unfocused (transition
        /// to un-focusing starts).
        /// </summary>
        event System.Action<IUIScreenView> Unfocused;
        #endregion

    }
}
