/*
 * Binds a UISlider and a percentage readout to a float console variable found by id through the
 * ICVarManager service. SetCVar subscribes to the variable's Changed event, and Sync copies its
 * range and value into the slider. Slider movement writes straight back through SetValue. Volatile
 * variables are polled every frame.
 */
using Scaffold.Console;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scaffold.UI.CVarControls
{
    public class UICVarSlider : LifecycleBehaviour
    {
        [SerializeField]
        private string m_CVarId;

        [SerializeField]
        private UIComponent m_UIComponent;

        [SerializeField]
        private Bindings.TextView m_Label;

        [SerializeField]
        private UISlider m_Slider;

        [SerializeField]
        private TMP_Text m_ValueLabel;

        private FloatCVar m_CVar;

        protected override void OnStart()
        {
            base.OnStart();

            if (m_Slider != null) m_Slider.ValueChanged += Slider_Changed;

            // Runs even for an empty id; a variable that is missing or not a FloatCVar leaves
            // m_CVar null and the controls untouched.
            SetCVar(m_CVarId);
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
                if (m_CVar.IsVolatile) m_CVar.Sync();
            }
        }

        public ICVar CVar => m_CVar;
        public UIComponent UIComponent => m_UIComponent;
        public Bindings.TextView Label => m_Label;
        public UISlider Slider => m_Slider;

        public bool SetCVar(string cvarId)
        {
            if (m_CVar != null) m_CVar.Changed -= CVar_Changed;

            ICVarManager cvarManager = Services.Get<ICVarManager>(false);

            m_CVarId = cvarId;
            m_CVar = cvarManager?.GetCVar(cvarId) as FloatCVar;

            if (m_CVar != null) m_CVar.Changed += CVar_Changed;

            Sync();

            return m_CVar != null;
        }

        private void Sync()
        {
            if (m_CVar == null) return;

            // The range goes in before the value, so the value is placed against the current Min
            // and Max.
            Extensions.Ref(m_Slider)?.SetRange(m_CVar.Min, m_CVar.Max, false);
            Extensions.Ref(m_Slider)?.SetValue(m_CVar.Value, false);

            // Shows the value scaled by 100 and rounded, e.g. 0.456 reads as 46.
            Extensions.Ref(m_ValueLabel)?.SetText(string.Format("{0}", Mathf.RoundToInt(m_CVar.Value * 100)));
        }

        private void Slider_Changed(UISlider slider, float value, float oldValue, bool isDragging)
        {
            // Every change is written, including changes made while dragging.
            m_CVar?.SetValue(value);
        }

        private void CVar_Changed(ICVar cvar) => Sync();
    }
}
