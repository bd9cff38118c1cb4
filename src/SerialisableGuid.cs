using System;
using UnityEngine;

namespace Scaffold
{
    /// <summary>
    /// A guid stored as text, so the engine can serialise it. The default value reads as null.
    /// </summary>
    [Serializable]
    public struct SerialisableGuid
    {
        /// <summary>
        /// Gets the guid's text.
        /// </summary>
        public static implicit operator string(SerialisableGuid guid) => guid.m_Value;

        /// <summary>
        /// Stores the guid's text.
        /// </summary>
        public static implicit operator SerialisableGuid(Guid guid) => new SerialisableGuid { m_Value = guid.ToString() };

        [SerializeField]
        private string m_Value;
    }
}
