/*
 * Flips a boolean console variable each time a chosen key goes down. Every frame it checks the
 * current keyboard, and on a press it looks the variable up by id through the variable manager
 * service and inverts it.
 */
using UnityEngine.InputSystem;
using UnityEngine;

namespace Scaffold.Console
{
    /// <summary>
    /// Toggle a boolean CVar when the configured key is pressed.
    /// </summary>
    internal sealed class BindKeyToBoolCvar : MonoBehaviour
    {
        [SerializeField] private Key m_Key;
        [SerializeField] private string m_CVarId;

        private void Update()
        {
            Keyboard keyboard = Keyboard.current;
            if (keyboard == null)
            {
                return;
            }

            if (!keyboard[m_Key].wasPressedThisFrame)
            {
                return;
            }

            ICVarManager cvarManager = Services.Get<ICVarManager>(false);
            if (cvarManager == null)
            {
                return;
            }

            cvarManager.TryGetCVar(m_CVarId, out ICVar cvar);
            // This type test also fails when the lookup found nothing, so an unknown id and a
            // non-bool variable are both ignored.
            if (cvar is BoolCVar boolCVar)
            {
                boolCVar.Value = !boolCVar.Value;
            }
        }
    }
}
