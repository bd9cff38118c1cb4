using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Scaffold.Input
{
    /// <summary>
    /// Serialisable reference to an input action map. The default value refers to no map.
    /// </summary>
    [Serializable]
    public struct InputActionMapRef : IEquatable<InputActionMapRef>
    {
        [SerializeField] private InputActionMap m_ActionMap;

        public InputActionMapRef(InputActionMap actionMap)
        {
            m_ActionMap = actionMap;
        }

        /// <summary>
        /// Gets the referenced map, or null.
        /// </summary>
        public InputActionMap ActionMap => m_ActionMap;

        /// <summary>
        /// Two references are equal when they refer to the same map.
        /// </summary>
        public bool Equals(InputActionMapRef other) => ReferenceEquals(m_ActionMap, other.m_ActionMap);

        public override bool Equals(object obj) => obj is InputActionMapRef other && Equals(other);

        public override int GetHashCode() => m_ActionMap?.GetHashCode() ?? 0;

        public static implicit operator InputActionMap(InputActionMapRef actionMapRef) => actionMapRef.m_ActionMap;
    }
}
