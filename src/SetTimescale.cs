/*
 * Writes one configured value to the global Time.timeScale at the lifecycle points chosen in a
 * flag set, which by default is Start only. Each Unity message tests m_Mode with HasFlagPoly
 * against its own member and writes the value on a match. Several members can be combined, so the
 * same value may be written more than once.
 */
using System;

using UnityEngine;

namespace Scaffold
{
    [AddComponentMenu("Scaffold/Misc/Set Timescale")]
    internal sealed class SetTimescale : MonoBehaviour
    {
        /// <summary>
        /// Members use bits 0, 1, 2, 4 and 5, and serialized masks store these numbers, so
        /// renumbering them changes saved settings.
        /// </summary>
        [Flags]
        private enum Modes
        {
            None,
            Awake = 1 << 0,
            Start = 1 << 1,
            OnEnabled = 1 << 2,
            OnDisable = 1 << 4,
            OnDestroy = 1 << 5
        }

        [SerializeField] private Modes m_Mode = Modes.Start;
        /// <summary>
        /// Min(0) stops the inspector from taking a negative scale; a value of 0 halts time-scaled
        /// updates.
        /// </summary>
        [Min(0)]
        [SerializeField] private float m_Value = 1.0f;

        private void Awake()
        {
            if (m_Mode.HasFlagPoly(Modes.Awake))
            {
                Time.timeScale = m_Value;
            }
        }

        private void Start()
        {
            if (m_Mode.HasFlagPoly(Modes.Start))
            {
                Time.timeScale = m_Value;
            }
        }

        private void OnEnable()
        {
            if (m_Mode.HasFlagPoly(Modes.OnEnabled))
            {
                Time.timeScale = m_Value;
            }
        }

        private void OnDisable()
        {
            if (m_Mode.HasFlagPoly(Modes.OnDisable))
            {
                Time.timeScale = m_Value;
            }
        }

        private void OnDestroy()
        {
            if (m_Mode.HasFlagPoly(Modes.OnDestroy))
            {
                Time.timeScale = m_Value;
            }
        }
    }
}
