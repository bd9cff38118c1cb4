using UnityEngine;

namespace Scaffold.UIScreens
{
    /// <summary>
    /// Allows confirmation dialogs to be displayed with different parameters.
    /// </summary>
    public interface IConfirmDialogManager
    {
        /// <summary>
        /// Opens dialog with given text and button with default text/action.
        /// </summary>
        void Open(string title, string confirmText,
            System.Action confirmedHandler);

        /// <summary>
        /// Opens dialog with given text and buttons with given text/action.
        /// </summary>
        void Open(string title, string confirmText, 
            System.Action confirmedHandler, 
            string cancelText, System.Action cancelledHandler);
        
        /// <summary>
        /// Closes the dialog. Does not perform any actions.
        /// </summary>
        void Close();

        /// <summary>
        /// Perform the confirmed action if the dialog is open.
        /// </summary>
        void PerformConfirm();

        /// <summary>
        /// Perform the cancelled action if the dialog is open.
        /// </summary>
        void PerformCancel();

        /// <summary>
        /// Invoked when a confirm dialog is confirmed by the player.
        /// </summary>
        event System.Action Confirmed;

        /// <summary>
        /// Invoked when a confirm dialog is cancelled by the player.
        /// </summary>
        event System.Action Cancelled;
    }
}
