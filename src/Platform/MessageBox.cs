using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Scaffold.Platform
{
    /// <summary>
    /// Blocking Windows message box with up to three caller-labelled buttons. Returns the 0-based
    /// index of the button pressed, or -1.
    /// </summary>
    public static class MessageBox
    {
        public enum Icons
        {
            None,

            Info,
            Warning,
            Error,

            Stop,
        }
        
        /// <summary>
        /// The button labels are ok, cancel and other in order; an empty or whitespace label counts
        /// as absent.
        /// </summary>
        public static int Show(Icons icon, string title, string message, string okButton = null, string cancelButton = null, string otherButton = null)
        {
            return MessageBoxWindows.Show(icon, title, message, okButton, cancelButton, otherButton);
        }
    }

    internal static class MessageBoxWindows
    {
        private enum ButtonIds
        {
            ID_OK = 1,
            ID_CANCEL,
            ID_ABORT,
            ID_RETRY,
            ID_IGNORE,
            ID_YES,
            ID_NO,
            ID_TRYAGAIN = 10,
            ID_CONTINUE,
        }

        [Flags]
        private enum MessageBoxOptions : uint
        {
            MB_OK = 0x00000000, // The message box contains one push button: OK. This is the default. 
            MB_OKCANCEL = 0x00000001, // The message box contains two push buttons: OK and Cancel. 
            MB_ABORTRETRYIGNORE = 0x00000002, // The message box contains three push buttons: Abort, Retry, and Ignore. 
            MB_YESNOCANCEL = 0x00000003, // The message box contains three push buttons: Yes, No, and Cancel. 
            MB_YESNO = 0x00000004, // The message box contains two push buttons: Yes and No. 
            MB_RETRYCANCEL = 0x00000005, // The message box contains two push buttons: Retry and Cancel. 
            MB_CANCELTRYCONTINUE = 0x00000006, // Windows 2000/XP: The message box contains three push buttons: Cancel, Try Again, Continue. Use this message box type instead of MB_ABORTRETRYIGNORE. 
            MB_ICONSTOP = 0x00000010, // A stop-sign icon appears in the message box. 
            MB_ICONERROR = 0x00000010, // Same thing as above. 
            MB_ICONHAND = 0x00000010, // Same thing as above. 
            MB_ICONQUESTION = 0x00000020, // A question-mark icon appears in the message box. 
            MB_ICONWARNING = 0x00000030, // An exclamation-point icon appears in the message box. 
            MB_ICONEXCLAMATION = 0x00000030, // Same thing as above. 
            MB_ICONASTERISK = 0x00000040, // An icon consisting of a lowercase letter i in a circle appears in the message box. 
            MB_ICONINFORMATION = 0x00000040, // Same thing as above. 
            MB_USERICON = 0x00000080,
            MB_DEFBUTTON1 = 0x00000000, // The first button is the default button. 
            MB_DEFBUTTON2 = 0x00000100, // The second button is the default button. 
            MB_DEFBUTTON3 = 0x00000200, // The third button is the default button. 
            MB_DEFBUTTON4 = 0x00000300, // The fourth button is the default button. 
            MB_APPLMODAL = 0x00000000, // The user must respond to the message box before continuing work in the window identified by the hWnd parameter. 
            MB_SYSTEMMODAL = 0x00001000, // same as previous except that the user must respond immediately before continuing work in any window this is the dialog type that it brings down the whole system.
            MB_TASKMODAL = 0x00002000, // Same as APPLMODAL except that all the top level windows belonging to the current task are disabled if the hWnd parameter is NULL. Use this flag when the calling application or library does not have a window handle available but still needs to prevent input to other windows in the current application without suspending other applications. 
            MB_HELP = 0x00004000, // Adds a Help button to the message box. When the user clicks the Help button or presses F1, the system sends a WM_HELP message to the owner. (Compiled only as of WINVER > 0410;  runtime only Windows 95 or later) 
            MB_NOFOCUS = 0x00008000,
            MB_SETFOREGROUND = 0x00010000, // The message box becomes the foreground window. Internally, Windows calls the SetForegroundWindow function for the message box. 
            MB_DEFAULT_DESKTOP_ONLY = 0x00020000, // Same as desktop of the interactive window station. For more information, see Window Stations. 
            MB_TOPMOST = 0x00040000, // The message box is created with the WS_EX_TOPMOST window style. 
            MB_RIGHT = 0x00080000, // The text is right-justified. 
            MB_RTLREADING = 0x00100000, // Displays message and caption text using right-to-left reading order on Hebrew and Arabic systems. 
            MB_SERVICE_NOTIFICATION = 0x00200000, // The caller is a service notifying the user of an event. The function displays a message box on the current active desktop, even if there is no user logged on to the computer. Terminal Services: If the calling thread has an impersonation token, the function directs the message box to the session specified in the impersonation token. If this flag is set, the hWnd parameter must be NULL. This is so the message box can appear on a desktop other than the desktop corresponding to the hWnd. For information on security considerations in regard to using this flag, see Interactive Services. In particular, be aware that this flag can produce interactive content on a locked desktop and should therefore be used for only a very limited set of scenarios, such as resource exhaustion.
        }

        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        private static extern int MessageBox(IntPtr hWnd, String text, String caption, MessageBoxOptions options);

        [DllImport("User32.dll", SetLastError = true)]
        private static extern IntPtr GetActiveWindow();

        public static int Show(MessageBox.Icons icon, string title, string message, string okButton = null, string cancelButton = null, string otherButton = null)
        {
            #region Local Functions

            void AddTooltip(string actualText, string userText, StringBuilder output)
            {
                if (userText != actualText)
                {
                    output.AppendLine($"[{actualText}]\t= {userText}");
                }
            }

            #endregion
                        
            if (string.IsNullOrWhiteSpace(okButton))
            {
                okButton = "OK";
            }
            // A third button needs a second one before it, so Cancel is filled in when only
            // "other" is given.
            if (string.IsNullOrWhiteSpace(cancelButton) && !string.IsNullOrWhiteSpace(otherButton))
            {
                cancelButton = "Cancel";
            }

            MessageBoxOptions options;
            switch (icon)
            {
                case Scaffold.Platform.MessageBox.Icons.Info:
                    options = MessageBoxOptions.MB_ICONASTERISK;
                    break;
                case Scaffold.Platform.MessageBox.Icons.Warning:
                    options = MessageBoxOptions.MB_ICONWARNING;
                    break;
                case Scaffold.Platform.MessageBox.Icons.Error:
                    options = MessageBoxOptions.MB_ICONSTOP;
                    break;
                case Scaffold.Platform.MessageBox.Icons.Stop:
                    options = MessageBoxOptions.MB_ICONSTOP;
                    break;
                default:
                    // MB_OK is zero, so an unknown icon just leaves the flags empty.
                    options = MessageBoxOptions.MB_OK;
                    break;
            }

            // Native boxes only have fixed captions. Custom labels are shown in the message as
            // "[native]\t= custom" lines, and the press is mapped back by position.
            int buttons = 1;
            if (!string.IsNullOrWhiteSpace(otherButton))
            {
                buttons = 3;
            }
            else if (!string.IsNullOrWhiteSpace(cancelButton))
            {
                buttons = 2;
            }

            StringBuilder buttonTooltips = new StringBuilder();
            switch (buttons)
            {
                case 1:
                    AddTooltip("OK", okButton, buttonTooltips);
                    options |= MessageBoxOptions.MB_OK;
                    break;
                case 2:
                    AddTooltip("OK", okButton, buttonTooltips);
                    AddTooltip("Cancel", cancelButton, buttonTooltips);
                    options |= MessageBoxOptions.MB_OKCANCEL;
                    break;
                case 3:
                    // Three buttons use Abort/Retry/Ignore, because it is the three-button set
                    // whose ids map in order to indexes 0, 1 and 2.
                    AddTooltip("Abort", okButton, buttonTooltips);
                    AddTooltip("Retry", cancelButton, buttonTooltips);
                    AddTooltip("Ignore", otherButton, buttonTooltips);
                    options |= MessageBoxOptions.MB_ABORTRETRYIGNORE;
                    break;
            }

            if (buttonTooltips.Length > 0)
            {
                // The label key is added only when some label differs from its native caption;
                // plain OK/Cancel boxes are left as given.
                message += $"\n\n{buttonTooltips}";
            }

            // The active window owns the box so it is modal to it; a zero handle gives an unowned
            // box.
            ButtonIds ret = (ButtonIds)MessageBox(GetActiveWindow(), message, title, options);

            // The index matches button position, e.g. Retry in a three-button box gives 1. Closing
            // a one-button OK box with Escape also returns the OK id, so it reads as 0.
            return ret switch
            {
                ButtonIds.ID_OK or ButtonIds.ID_ABORT => 0,
                ButtonIds.ID_CANCEL or ButtonIds.ID_RETRY => 1,
                ButtonIds.ID_IGNORE => 2,
                _ => -1,
            };
        }
    }
}
