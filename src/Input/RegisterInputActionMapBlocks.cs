/*
 * While active, blocks each listed action map through the input manager with this component as
 * owner; on deactivation, it removes all blocks this component owns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Scaffold.Input
{
    [AddComponentMenu("Scaffold/Input/Register Input Action Map Blocks")]
    public class RegisterInputActionMapBlocks : LifecycleBehaviour
    {
        [SerializeField]
        private List<InputActionMapRef> m_ActionMaps = new List<InputActionMapRef>();

        protected override void OnActivated()
        {
            base.OnActivated();
            foreach(var actionMapRef in m_ActionMaps)
            {
                // Entries whose ActionMap is null are skipped, both here and when deactivating.
                if (actionMapRef.ActionMap != null)
                {
                    Services.Get<IInputManager>(true)?.RegisterActionMapBlock(this, actionMapRef);
                }
            }
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            foreach (var actionMapRef in m_ActionMaps)
            {
                if (actionMapRef.ActionMap != null)
                {
                    // Removal is by owner, so one call clears every block this component
                    // registered.
                    Services.Get<IInputManager>()?.UnregisterAllActionMapBlocks(this);
                }
            }
        }
    }
}
