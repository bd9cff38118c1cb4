/*
 * Binds a UIStepper to a bool, int or enum console variable found by id through the ICVarManager
 * service. Sync turns each kind into a zero-based stepper position plus a count of positions, with
 * wrapping enabled. UIStepper_ValueChanged applies the inverse mapping when the user steps.
 * SetCVar subscribes to the variable's Changed event so outside edits reach the stepper, and
 * volatile variables are polled each frame.
 */
using System.Linq;
using Scaffold.Console;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.UI.CVarControls
{
    public class UICVarStepper : LifecycleBehaviour
    {
        [SerializeField]
        private string m_CVarId;

        [SerializeField]
        private UIStepper m_UIStepper;

        private ICVarManager m_CVarManager;
        private ICVar m_CVar;

        protected override void OnStart()
        {
            base.OnStart();

            if (!string.IsNullOrWhiteSpace(m_CVarId))
            {
                SetCVar(m_CVarId);
            }

            // Subscribed even when no variable is bound; steps then have no effect.
            if (m_UIStepper != null) m_UIStepper.ValueChanged += UIStepper_ValueChanged;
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
        public UIComponent UIComponent => Extensions.Ref(m_UIStepper)?.UIComponent;
        public UIStepper UIStepper => m_UIStepper;

        public bool SetCVar(string cvarId)
        {
            // Unsubscribing from the old variable keeps it from driving this control after a
            // rebind.
            if (m_CVar != null) m_CVar.Changed -= CVar_Changed;

            ICVarManager cvarManager = Services.Get<ICVarManager>(false);

            ICVar cvar = cvarManager?.GetCVar(cvarId);

            m_CVarId = cvarId;
            m_CVar = cvar;

            if (m_CVar != null) m_CVar.Changed += CVar_Changed;

            Sync();

            // Returns false when the manager service is absent or the id is unknown.
            return m_CVar != null;
        }

        private void Sync()
        {
            if (m_UIStepper == null) return;

            // A variable of any other type leaves the stepper's settings unchanged.
            switch (m_CVar)
            {
                case BoolCVar boolCVar:
                    {
                        bool value = boolCVar.Value;

                        m_UIStepper.MaxValue = 2;
                        m_UIStepper.CanWrap = true;
                        // Two positions: false is 0 and true is 1.
                        m_UIStepper.SetValue(value ? 1 : 0, false);

                        break;
                    }
                case IntCVar intCVar:
                    {
                        int value = intCVar.Value;

                        // MaxValue is the count of values Min..Max, as in the bool and enum cases;
                        // stepper value 0 is Min.
                        m_UIStepper.MaxValue = intCVar.Max - intCVar.Min + 1;
                        m_UIStepper.CanWrap = true;
                        // E.g. Min 2, Max 5 and value 3 give 4 positions, with the stepper at
                        // position 1.
                        m_UIStepper.SetValue(value - intCVar.Min, false);

                        break;
                    }
                case EnumCVar enumCVar:
                    {
                        int valueIndex = enumCVar.ValueIndex;

                        // Positions follow the order of PossibleValues, so a position equals
                        // ValueIndex.
                        m_UIStepper.MaxValue = enumCVar.PossibleValues.Count();
                        m_UIStepper.CanWrap = true;
                        m_UIStepper.SetValue(valueIndex, false);

                        break;
                    }
                default:
                    break;
            }
        }

        private void CVar_Changed(ICVar cvar) => Sync();
        private void UIStepper_ValueChanged(UIStepper stepper, int newValue, int oldValue)
        {
            switch (m_CVar)
            {
                case BoolCVar boolCVar:
                    // Any nonzero position reads as true.
                    boolCVar.SetValue(newValue != 0);
                    break;
                case IntCVar intCVar:
                    // Adds Min back, e.g. position 1 with Min 2 stores 3.
                    intCVar.SetValue(newValue + intCVar.Min);
                    break;
                case EnumCVar enumCVar:
                    enumCVar.ValueIndex = newValue;
                    break;
                default:
                    break;
            }
        }
    }
}
