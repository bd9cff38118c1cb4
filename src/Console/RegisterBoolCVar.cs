/*
 * Registers a boolean console variable, configured in the inspector and owned by this component,
 * on Start. On destroy it removes every command and variable registered with this component as
 * owner.
 */
using UnityEngine;

namespace Scaffold.Console
{
    internal class RegisterBoolCVar : MonoBehaviour
    {
        [SerializeField] private string m_Id;
        [SerializeField] private string m_Description;
        [SerializeField] private bool m_Value;

        protected void Start()
        {
            ICVarManager? cvarManager = Services.Get<ICVarManager>(false);
            cvarManager?.Register(new BoolCVar(m_Id, this, m_Description, m_Value));
        }

        protected void OnDestroy()
        {
            IConsoleManager? manager = Services.Get<IConsoleManager>(false);
            manager?.UnregisterAllCommands(this);
            // With no console manager there is nothing to unregister.
            if (manager == null)
            {
                return;
            }

            manager.CVars?.UnregisterAll(this);
        }
    }
}
