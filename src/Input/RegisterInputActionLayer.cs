/*
 * Registers the input action layer with the input manager while this component is active, and
 * unregisters the same owner and layer on deactivation.
 */
using UnityEngine;

namespace Scaffold.Input
{
    [AddComponentMenu("Scaffold/Input/Register Input Action Layer")]
    public class RegisterInputActionLayer : LifecycleBehaviour
    {
        [SerializeField]
        private InputActionLayer m_Layer;

        private ServiceRef<IInputManager> m_InputManager;

        protected override void OnActivated()
        {
            base.OnActivated();
            // If there is no input manager at activation, nothing is registered.
            if (m_InputManager.Ref != null)
            {
                m_InputManager.Ref.RegisterLayer(this, m_Layer);
            }
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            if (m_InputManager.HasRef)
            {
                m_InputManager.Ref.UnregisterLayer(this, m_Layer);
            }
        }
    }
}
