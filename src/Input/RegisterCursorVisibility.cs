/*
 * While active, asks the input manager to show or hide the mouse cursor for this component on the
 * chosen layer, and withdraws that request when deactivated.
 */
using UnityEngine;

namespace Scaffold.Input
{
    [AddComponentMenu("Scaffold/Input/Register Cursor Visibility")]
    public class RegisterCursorVisibility : LifecycleBehaviour
    {
        private enum Actions
        {
            None,
            Show,
            Hide
        }

        [SerializeField]
        private Actions m_Action;

        [SerializeField]
        private InputActionLayer m_Layer;

        protected override void OnActivated()
        {
            base.OnActivated();

            IInputManager inputManager = Services.Get<IInputManager>();

            // None registers nothing, and if no input manager is registered, registration is
            // skipped without an error.
            switch (m_Action)
            {
                case Actions.Show:
                    {
                        inputManager?.RegisterMouseVisibility(this, IInputManager.MouseStates.Normal, m_Layer);
                        break;
                    }

                case Actions.Hide:
                    {
                        inputManager?.RegisterMouseVisibility(this, IInputManager.MouseStates.Hidden, m_Layer);
                        break;
                    }
            }
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            // Unregisters by owner whatever the action was, including None.
            Services.Get<IInputManager>()?.UnregisterMouseVisibility(this);
        }
    }
}
