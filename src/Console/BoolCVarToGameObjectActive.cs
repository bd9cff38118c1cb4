/*
 * Shows or hides GameObjects from a boolean console variable. On each reported value, every
 * configured object is activated when the value matches its chosen polarity, and deactivated
 * otherwise.
 */
using System;
using UnityEngine;

namespace Scaffold.Console
{
    public class BoolCVarToGameObjectActive : CVarListener
    {
        private enum Effects
        {
            EnableIfTrue,
            EnableIfFalse
        }

        [Serializable]
        private struct ToggleInfo
        {
            public GameObject m_ObjectToToggle;
            public Effects m_Effect;
        }

        [SerializeField] private ToggleInfo[] m_Toggles;

        protected override void Sync(ICVar cvar, string oldValue, string newValue)
        {
            // Any text other than "true", including null for a missing variable, counts as false,
            // so EnableIfFalse objects become active.
            bool isTrue = newValue == "true";
            foreach (ToggleInfo toggle in m_Toggles)
            {
                if (toggle.m_ObjectToToggle == null)
                {
                    continue;
                }

                switch (toggle.m_Effect)
                {
                    case Effects.EnableIfTrue:
                        toggle.m_ObjectToToggle.SetActive(isTrue);
                        break;
                    case Effects.EnableIfFalse:
                        toggle.m_ObjectToToggle.SetActive(!isTrue);
                        break;
                }
            }
        }
    }
}
