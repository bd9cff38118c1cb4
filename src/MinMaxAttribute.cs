/*
 * Attribute, allowed more than once on a field or property, that carries a fixed min and max pair
 * and exposes them through Min and Max.
 */
using System;

using UnityEngine;

namespace Scaffold
{
    [AttributeUsage(AttributeTargets.Field |
                    AttributeTargets.Property, AllowMultiple = true)]
    public class MinMaxAttribute : PropertyAttribute  
    {
        private readonly float m_Min;
        private readonly float m_Max;

        /// <summary>
        /// The values are stored exactly as given, with no ordering between them enforced.
        /// </summary>
        public MinMaxAttribute(float min, float max)
        {
            m_Min = min;
            m_Max = max;
        }

        public float Min => m_Min;
        public float Max => m_Max;
    }
}
