/*
 * Binds a UI toggle to a boolean console variable in both directions. On start it subscribes to
 * the toggle's change event and, if an id is configured, looks up the variable. Flipping the
 * toggle writes into the variable, while the variable's Changed event pushes its value back onto
 * the toggle and value label. Activation resyncs the view, and volatile variables are synced every
 * frame.
 */
using Scaffold.Bindings;
using Scaffold.Console;
using UnityEngine;

namespace Scaffold.UI.CVarControls
{
    public class UICVarToggle : LifecycleBehaviour
    {
        [SerializeField] private string m_CVarId = default;
        [SerializeField] private UIComponent m_UIComponent = default;
        [SerializeField] private TextView m_Label = default;
        [SerializeField] private TextView m_ValueLabel = default;
        
        [SerializeField] private string m_TrueValue = "ON";
        [SerializeField] private string m_FalseValue = "OFF";

        private BoolCVar m_CVar = default;

        public ICVar CVar => m_CVar;
        public UIComponent UIComponent => m_UIComponent;
        public TextView Label => m_Label;

        protected override void OnStart()
        {
            base.OnStart();
            
            m_UIComponent.Ref()?.IsToggledChanged?.AddListener(Toggle_Changed);

            if (!string.IsNullOrWhiteSpace(m_CVarId))
            {
                SetCVar(m_CVarId);
            }
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            Sync();
        }

        protected void Update()
        {
            // Only volatile variables are polled each frame; others update the view through the
            // Changed event.
            if (m_CVar?.IsVolatile == true)
            {
                m_CVar?.Sync();
            }
        }
        
        public bool SetCVar(string cvarId)
        {
            // Unsubscribe from the previous variable first so rebinding leaves no stale handler on
            // it.
            if (m_CVar != null)
            {
                m_CVar.Changed -= CVar_Changed;
            }
            
            var cvarManager = Services.Get<ICVarManager>(false);
            m_CVarId = cvarId;
            // Null if the manager is absent, the id is unknown, or the variable is not a BoolCVar;
            // the method then returns false and the view keeps its prior state.
            m_CVar = cvarManager?.GetCVar(cvarId) as BoolCVar;

            if (m_CVar != null)
            {
                m_CVar.Changed += CVar_Changed;
            }
            
            Sync();
            return m_CVar != null;
        }
        
        private void Sync()
        {
            if (m_CVar == null)
            {
                return;
            }
            
            var value = m_CVar.Value;
            
            m_UIComponent.Ref()?.Toggleable.SetIsToggled(value, false, false);
            m_ValueLabel.Ref()?.SetText(value ? m_TrueValue : m_FalseValue);
        }

        private void Toggle_Changed(UIToggleable toggle, bool isToggled)
        {
            // Does nothing while no boolean variable is bound.
            m_CVar?.SetValue(isToggled);
        }
        
        private void CVar_Changed(ICVar cvar)
        {
            Sync();
        }
    }
}
