/*
 * Holds a serialized base value with an optional runtime override, which Value returns instead of
 * the base while it is set.
 */
using System;
using UnityEngine;

namespace Scaffold.UI
{
    [Serializable]
    class SyncableItem<T>
    {
        [SerializeField]
        bool m_IsSynced;

        [SerializeField]
        T m_Value;

        /// <summary>
        /// These private fields have no SerializeField, so Unity's serializer does not save the
        /// override.
        /// </summary>
        bool m_IsOverriden;
        T m_OverridenValue;

        public SyncableItem() { }
        public SyncableItem(T value) => m_Value = value;

        public bool IsSynced => m_IsSynced;

        public T Value => m_IsOverriden ? m_OverridenValue : m_Value;

        public T BaseValue => m_Value;

        public bool IsOverridden => m_IsOverriden;

        public T OverridenValue => m_OverridenValue;

        public bool SetOverride(T value)
        {
            m_IsOverriden = true;
            m_OverridenValue = value;
            return true;
        }

        public bool ClearOverride()
        {
            // Returns false when no override was set; the old override value is kept but ignored
            // by Value.
            if (!m_IsOverriden) return false;
            m_IsOverriden = false;
            return true;
        }
    }
}
