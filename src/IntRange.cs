using System;
using UnityEngine;

namespace Scaffold
{
    /// <summary>
    /// A range of whole numbers from Min to Max.
    /// </summary>
    [Serializable]
    public struct IntRange
    {
        /// <summary>
        /// Creates a range from min to max.
        /// </summary>
        public IntRange(int min, int max)
        {
            m_Min = min;
            m_Max = max;
        }

        /// <summary>
        /// Gets the lower end.
        /// </summary>
        public int Min => m_Min;

        /// <summary>
        /// Gets the upper end.
        /// </summary>
        public int Max => m_Max;

        [SerializeField]
        private int m_Min;

        [SerializeField]
        private int m_Max;
    }
}
