using System;
using UnityEngine;

namespace Scaffold
{
    /// <summary>
    /// A range of floats from Min to Max.
    /// </summary>
    [Serializable]
    public struct FloatRange
    {
        /// <summary>
        /// Creates a range from min to max.
        /// </summary>
        public FloatRange(float min, float max)
        {
            m_Min = min;
            m_Max = max;
        }

        /// <summary>
        /// Gets the lower end.
        /// </summary>
        public float Min => m_Min;

        /// <summary>
        /// Gets the upper end.
        /// </summary>
        public float Max => m_Max;

        [SerializeField]
        private float m_Min;

        [SerializeField]
        private float m_Max;
    }
}
