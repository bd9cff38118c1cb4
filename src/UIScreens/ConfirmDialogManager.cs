/*
 * Drives one reusable confirmation modal. Open writes the title and button labels, hides any
 * button whose label is blank, pushes the modal through the screen manager and stores the caller's
 * handlers. A button click, or a direct PerformConfirm or PerformCancel call, closes the modal
 * first. It then runs the stored handler and after that the matching public event. The dialog
 * registers itself as a service in Awake and attaches its button listeners in Start.
 */
using System;
using System.Linq;
using Scaffold.Localisation;
using Scaffold.Scenes;
using Scaffold.UI;
using UnityEngine;

namespace Scaffold.UIScreens
{
    internal sealed class ConfirmDialogManager : MonoBehaviour, IConfirmDialogManager
    {
        public event Action Confirmed;
        public event Action Cancelled;
        
        [SerializeField]
        private UIScreenView m_Modal;
        
        [SerializeField]
        private LocalisedText m_Title;
        
        [SerializeField]
        private LocalisedText m_ConfirmLabel;
        
        [SerializeField]
        private LocalisedText m_CancelLabel;
        
        [SerializeField]
        private UIClickable m_ConfirmButton;
        
        [SerializeField]
        private UIClickable m_CancelButton;

        private ServiceRef<IScreenManager> m_ScreenManager;
        private Action m_ConfirmedHandler;
        private Action m_CancelledHandler;

        #region MonoBehaviour Methods
        private void Awake()
        {
            // Registered in Awake, before any Start runs, so other components can look the dialog
            // up from their own Start.
            Services.Register<IConfirmDialogManager>(this);
        }
        
        private void Start()
        {
            m_ConfirmButton.Ref()?.Clicked?.AddListener(ConfirmButton_Clicked);
            m_CancelButton.Ref()?.Clicked?.AddListener(CancelButton_Clicked);
        }

        private void OnDestroy()
        {
            Services.Unregister<IConfirmDialogManager>(this);
        }
        #endregion
        
        #region IConfirmDialogManager Implementation
        public void Open(string title, string confirmText, Action confirmedHandler)
        {
            Open(title, confirmText, confirmedHandler, null, null);
        }
        
        public void Open(string title, string confirmText, Action confirmedHandler, string cancelText, Action cancelledHandler)
        {
            // A null, empty or whitespace label hides that button, so the three-argument Open,
            // which passes a null cancel label, shows only the confirm button.
            bool showConfirm = !string.IsNullOrWhiteSpace(confirmText);
            bool showCancel = !string.IsNullOrWhiteSpace(cancelText);
            m_Title.Ref()?.SetText(title);
            m_ConfirmLabel.Ref()?.SetText(confirmText);
            m_CancelLabel.Ref()?.SetText(cancelText);
            m_ConfirmButton.Ref()?.gameObject.SetActive(showConfirm);
            m_CancelButton.Ref()?.gameObject.SetActive(showCancel);
            m_ScreenManager.Ref?.OpenModal(m_Modal);
            m_ConfirmedHandler = confirmedHandler;
            m_CancelledHandler = cancelledHandler;
        }

        public void Close()
        {
            m_ScreenManager.Ref?.Close(m_Modal);
            m_ConfirmedHandler = null;
            m_CancelledHandler = null;
        }
        #endregion
        
        /// <summary>
        /// Ignored unless the modal is in its layer's modal stack, so a second click or a call
        /// after closing runs nothing.
        /// </summary>
        public void PerformConfirm()
        {
            if (!IsOpen)
            {
                return;
            }

            // The handler is copied before Close clears the fields. It runs after Close, so it can
            // open a new dialog without its new handlers being wiped.
            var onConfirm = m_ConfirmedHandler;
            Close();
            onConfirm?.Invoke();
            Confirmed?.Invoke();
        }

        public void PerformCancel()
        {
            if (!IsOpen)
            {
                return;
            }

            // Same order as PerformConfirm: copy the handler, close, then invoke the handler and
            // finally the event.
            var onCancel = m_CancelledHandler;
            Close();
            onCancel?.Invoke();
            Cancelled?.Invoke();
        }
        
        /// <summary>
        /// The dialog is open while its modal is in its layer's modal stack.
        /// </summary>
        private bool IsOpen => m_Modal != null && (m_ScreenManager.Ref?.GetOpenModalsInLayer(m_Modal.LayerId).Contains(m_Modal) ?? false);

        private void ConfirmButton_Clicked(UIClickable clickable)
        {
            PerformConfirm();
        }

        private void CancelButton_Clicked(UIClickable clickable)
        {
            PerformCancel();
        }
    }
}
