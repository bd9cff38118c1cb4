/*
 * Base component that binds to a console variable by id and forwards its text value to the
 * subclass's Sync. Sync is called once at Start with a null old value, then on each Changed event
 * whose text differs from the last seen value. If the variable is not registered yet at Start,
 * binding is retried once on the next frame.
 */
using System.Collections;
using UnityEngine;

namespace Scaffold.Console
{
    public abstract class CVarListener : MonoBehaviour
    {
        [SerializeField] private string m_CVarId;
        private ServiceRef<ICVarManager> m_CVarManager;
        private ICVar m_CVar;
        private string m_Value;

        private IEnumerator Start()
        {
            Attach();
            if (m_CVar == null)
            {
                yield return null;
                Attach();
            }
        }

        protected abstract void Sync(ICVar var, string oldValue, string newValue);

        private void Attach()
        {
            m_CVar = m_CVarManager.Ref?.GetCVar(m_CVarId);
            if (m_CVar != null)
            {
                m_CVar.Changed += CVar_Changed;
            }
            m_Value = m_CVar?.StringValue;
            // Sync runs even when the variable is missing, with a null new value, so subclasses
            // still apply a state.
            Sync(m_CVar, null, m_Value);
        }

        private void OnDestroy()
        {
            if (m_CVar != null)
            {
                m_CVar.Changed -= CVar_Changed;
            }
        }

        private void CVar_Changed(ICVar cvar)
        {
            string newValue = cvar.StringValue;
            if (newValue != m_Value)
            {
                Sync(cvar, m_Value, newValue);
                // The cached text is updated after Sync, so the subclass receives the previous
                // text as oldValue.
                m_Value = newValue;
            }
        }
    }
}
