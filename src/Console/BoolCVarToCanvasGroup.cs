/*
 * Drives canvas groups from a boolean console variable. On each string value reported by the
 * listener base, every configured entry sets its group's alpha, interactability and raycast
 * blocking to that entry's true or false setting. Only properties whose flag is set in the entry
 * are touched.
 */
using System;
using UnityEngine;

namespace Scaffold.Console
{
    public class BoolCVarToCanvasGroup : CVarListener
    {
        [SerializeField] private CGInfo[] m_CanvasGroups;

        /// <summary>
        /// Flags combine, so an entry can drive any subset of the three properties; None leaves its
        /// group untouched.
        /// </summary>
        [Flags]
        private enum Effects
        {
            None = 0,
            Alpha = 1 << 0,
            Interactable = 1 << 1,
            BlocksRaycasts = 1 << 2
        }

        [Serializable]
        private struct CGInfo
        {
            public CanvasGroup m_CanvasGroup;
            public Effects m_Effects;
            /// <summary>
            /// Range only limits the inspector slider; the stored number is applied as it is.
            /// </summary>
            [Range(0, 1)] public float m_AlphaWhenFalse;
            [Range(0, 1)] public float m_AlphaWhenTrue;
            public bool m_InteractableWhenFalse;
            public bool m_InteractableWhenTrue;
            public bool m_BlocksRaycastsWhenFalse;
            public bool m_BlocksRaycastsWhenTrue;
        }

        protected override void Sync(ICVar cvar, string oldValue, string newValue)
        {
            // Only the exact text "true" counts as on. Null, which is passed when the variable was
            // not found, or any other text selects the false settings.
            bool isTrue = newValue == "true";
            foreach (CGInfo cg in m_CanvasGroups)
            {
                // An entry with no group assigned is skipped rather than stopping the remaining
                // entries.
                if (cg.m_CanvasGroup == null)
                {
                    continue;
                }

                if (cg.m_Effects.HasFlag(Effects.Alpha))
                {
                    cg.m_CanvasGroup.alpha = isTrue ? cg.m_AlphaWhenTrue : cg.m_AlphaWhenFalse;
                }
                if (cg.m_Effects.HasFlag(Effects.Interactable))
                {
                    cg.m_CanvasGroup.interactable = isTrue ? cg.m_InteractableWhenTrue : cg.m_InteractableWhenFalse;
                }
                if (cg.m_Effects.HasFlag(Effects.BlocksRaycasts))
                {
                    cg.m_CanvasGroup.blocksRaycasts = isTrue ? cg.m_BlocksRaycastsWhenTrue : cg.m_BlocksRaycastsWhenFalse;
                }
            }
        }
    }
}
