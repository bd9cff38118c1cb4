using System.Collections.Generic;

namespace Scaffold.UIScreens
{
    /// <summary>
    /// Abstracts UI panel behaviour and stack management from the core app.
    /// Uses the compound <i>screen</i> concept for record keeping and showing/
    /// hiding the appropriate UI things.
    /// </summary>
    /// <remarks>
    /// Needs a component implementing IScreenDirector to be present in the
    /// scene for processing screens.
    /// </remarks>
    public interface IScreenManager
    {
        #region Screen Records

        /// <summary>
        /// Return all unique screen IDs currently registered.
        /// </summary>
        IEnumerable<string> AllRegisteredScreenIds { get; }

        /// <summary>
        /// Return all registered screens.
        /// </summary>
        IEnumerable<IUIScreenView> AllRegisteredScreens { get; }

        /// <summary>
        /// Register a UI screen with the manager. When a screen is registered
        /// it can be opened ad-hoc with an ID instead of instance reference.
        /// Certain operations, like a stack change request to return to a given
        /// screen, can only return to registered screens.
        /// </summary>
        void RegisterScreen(IUIScreenView screen);

        /// <summary>
        /// Remove given screen from registry.
        /// </summary>
        void UnregisterScreen(IUIScreenView screen);

        /// <summary>
        /// Retrieve registered screen with given ID string, if one exists.
        /// Returns null if no screen is registered with given ID.
        /// </summary>
        IUIScreenView GetScreenById(string screenId);

        #endregion

        #region Layer (UI Canvases) Handling

        /// <summary>
        /// Returns all layer IDs present in the screen manager.
        /// </summary>
        IEnumerable<int> AllLayerIds { get; }

        /// <summary>
        /// Returns the layer ID that the current open screen is in.
        /// </summary>
        int ActiveLayerId { get; }

        #endregion
    
        #region Visible Screens

        /// <summary>
        /// Get all currently open screens.
        /// </summary>
        IEnumerable<IUIScreenView> AllOpenScreens { get; }

        /// <summary> Get all open screens in given layer ID.</summary>
        IEnumerable<IUIScreenView> GetOpenScreensInLayer(int layerId);

        /// <summary> Get the visible screen in given layer ID.</summary>
        IUIScreenView GetVisibleScreenInLayer(int layerId);

        /// <summary>
        /// Get all visible screens, regardless of modal status.
        /// </summary>
        IEnumerable<IUIScreenView> AllVisibleScreens { get; }

        /// <summary>
        /// Active screen gets all UI actions and input.
        /// </summary>
        IUIScreenView ActiveScreen { get; }

        #endregion

        #region Visible Modals

        /// <summary>
        /// Get all open modal screens.
        /// </summary>
        IEnumerable<IUIScreenView> AllOpenModals { get; }
        
        /// <summary>
        /// Get currently visible modal screen.
        /// </summary>
        IUIScreenView VisibleModal { get; }

        /// <summary>Get if the currently visible screen is a modal screen.</summary>
        bool IsModal { get; }

        /// <summary>Get all open modals in given layer ID.</summary>
        IEnumerable<IUIScreenView> GetOpenModalsInLayer(int layerId);

        /// <summary> Get the visible modal in given layer ID.</summary>
        IUIScreenView GetVisibleModalInLayer(int layerId);

        #endregion
    
        #region Focused Items

        /// <summary>
        /// Get the currently focused UI screen.
        /// </summary>
        IUIScreenView Focused { get; }

        #endregion

        #region View Operations

        /// <summary>
        /// Returns true if current screen state permits closing the current
        /// overlay.
        /// </summary>
        bool CanClose(int layerId);

        /// <summary>Open a new screen/pane.</summary>
        bool OpenScreen(IUIScreenView screen, bool canPop = true);

        /// <summary>Open a new screen/pane on current layer by ID.</summary>
        IUIScreenView OpenScreen(string screenId, bool canPop = true);

        /// <summary>
        /// Opens a new screen as modal, which occurs on top of current state.
        /// If a previous screen exists, it will remain visible and ready to
        /// receive input once the displaying modal closes.
        /// </summary>
        bool OpenModal(IUIScreenView screen);

        /// <summary>
        /// Open a registered screen as a modal.
        /// </summary>
        IUIScreenView OpenModal(string screenId);

        #endregion
    
        #region Close Operations

        /// <summary>
        /// Close the currently focusable screen. Can be used to back out of
        /// screens progressively, or to open prior screens in stack, depending
        /// on how screen manager was configured.
        /// </summary>
        bool Close();

        /// <summary>
        /// Close a given screen immediately.
        /// </summary>
        bool Close(IUIScreenView screen);

        /// <summary>
        /// Close all screens within given layer.
        /// </summary>
        bool Close(int layerId);

        /// <summary>
        /// Clears all open screens in all layers.
        /// </summary>
        void CloseAll();

        /// <summary>
        /// Clears all open screens in given layer.
        /// </summary>
        void CloseAll(int layerId);

        #endregion
    }
}
