using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Scaffold.Input
{
    /// <summary>
    /// Serialisable reference to an input control scheme. The default value gives the default
    /// scheme, whose null binding group masks no binding out.
    /// </summary>
    [Serializable]
    public struct InputSchemeRef
    {
        [SerializeField] private InputControlScheme m_Scheme;

        public InputSchemeRef(InputControlScheme scheme)
        {
            m_Scheme = scheme;
        }

        /// <summary>
        /// Gets the referenced scheme.
        /// </summary>
        public InputControlScheme Scheme => m_Scheme;

        public static implicit operator InputControlScheme(InputSchemeRef schemeRef) => schemeRef.m_Scheme;
    }
}
