/*
 * Binds a UIDropdown to an enum console variable looked up by id through the ICVarManager service.
 * SetCVar resolves the variable and subscribes to its Changed event, and Sync rebuilds the option
 * list from the variable's possible values and selects its current index. A selection made by the
 * user writes the chosen index back to the variable. Sync also runs on activation and when the
 * display callback changes, and volatile variables are polled every frame.
 */
using System.Linq;
using Scaffold.Console;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scaffold.UI.CVarControls
{
    public class UICVarDropdown : LifecycleBehaviour
    {
        [SerializeField]
        private string m_CVarId;

        [SerializeField]
        private UIDropdown m_UIDropdown;

        private ICVarManager m_CVarManager;
        private ICVar m_CVar;
        private ValueToStringCallbackDelegate m_ValueToStringCallback;

        protected override void OnStart()
        {
            base.OnStart();

            // A blank id leaves the control unbound until SetCVar is called, but the dropdown is
            // still subscribed below.
            if (!string.IsNullOrWhiteSpace(m_CVarId))
            {
                SetCVar(m_CVarId);
            }

            if (m_UIDropdown != null) m_UIDropdown.ValueChanged += UIDropdown_ValueChanged;
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            Sync();
        }

        protected void Update()
        {
            if (m_CVar != null)
            {
                // Volatile variables are refreshed each frame; if that raises Changed,
                // CVar_Changed resyncs the dropdown.
                if (m_CVar.IsVolatile) m_CVar.Sync();
            }
        }

        public ICVar CVar => m_CVar;
        public UIComponent UIComponent => Extensions.Ref(m_UIDropdown)?.UIComponent;
        public UIDropdown UIDropdown => m_UIDropdown;

        public ValueToStringCallbackDelegate ValueToStringCallback
        {
            get => m_ValueToStringCallback;
            set
            {
                if (m_ValueToStringCallback != value)
                {
                    m_ValueToStringCallback = value;
                    Sync();
                }
            }
        }

        public bool SetCVar(string cvarId)
        {
            // Detaching from the previous variable first stops it from driving this control after
            // a rebind.
            if (m_CVar != null) m_CVar.Changed -= CVar_Changed;

            ICVarManager cvarManager = Services.Get<ICVarManager>(false);

            ICVar cvar = cvarManager?.GetCVar(cvarId);

            m_CVarId = cvarId;
            m_CVar = cvar;

            if (m_CVar != null) m_CVar.Changed += CVar_Changed;

            Sync();

            // Returns false when the manager service is absent or the id is unknown; the id is
            // kept either way.
            return m_CVar != null;
        }

        public void Refresh() => Sync();

        private void Sync()
        {
            if (m_UIDropdown == null) return;

            if (m_CVar is EnumCVar enumCVar)
            {
                var possibleValues = enumCVar.PossibleValues;
                // The callback changes only the shown text, so option positions still line up with
                // ValueIndex.
                if (m_ValueToStringCallback != null) possibleValues = possibleValues.Select((v) => m_ValueToStringCallback(v));

                int valueIndex = enumCVar.ValueIndex;

                m_UIDropdown.ClearOptions();
                m_UIDropdown.AddOptions(possibleValues);
                // The options are rebuilt before the index is set, so the index refers to the new
                // list.
                m_UIDropdown.SetValueWithoutNotify(valueIndex);
            }
        }

        private void CVar_Changed(ICVar cvar) => Sync();
        private void UIDropdown_ValueChanged(UIDropdown dropdown, int value)
        {
            // Dropdown changes are ignored when the bound variable is not an EnumCVar.
            if (m_CVar is EnumCVar enumCVar) enumCVar.ValueIndex = value;
        }

        public delegate string ValueToStringCallbackDelegate(string value);
    }
}
