/*
 * Generic base for typed console variables that hold either a stored value or one mirrored from an
 * external getter. Reads of a getter-backed variable poll the getter and raise Changed when the
 * result differs, so Sync can detect outside changes. Writes take effect only when the value
 * actually differs, call the optional setter, then raise Changed. Subclasses supply the text
 * conversion used by StringValue and SetStringValue.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace Scaffold.Console
{
    public abstract class CVar<T> : ICVar<T> where T : IEquatable<T>
    {
        private readonly string m_Id;
        private readonly Object m_Owner;
        private readonly string m_Description;
        private T m_Value;
        private readonly Func<T> m_Getter;
        private readonly Action<T> m_Setter;
        private readonly bool m_IsReadOnly;
        /// <summary>
        /// True only for the getter-backed form; each read of Value then calls the getter.
        /// </summary>
        private readonly bool m_IsVolatile;

        protected CVar(string id, UnityEngine.Object owner, string description, T value, bool isReadOnly = false)
        {
            m_Id = id;
            m_Owner = owner;
            m_Description = description;
            m_Value = value;
            m_IsVolatile = false;
            m_IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// With a getter, the variable starts from the getter's current result, and it is read-only
        /// when no setter is given. With no getter it is neither volatile nor read-only, and it
        /// starts at default(T).
        /// </summary>
        protected CVar(string id, UnityEngine.Object owner, string description, Func<T> getter, Action<T> setter)
        {
            m_Id = id;
            m_Owner = owner;
            m_Getter = getter;
            m_Setter = setter;
            m_Description = description;
            if (getter != null)
            {
                m_Value = getter.Invoke();
            }
            m_IsVolatile = m_Getter != null;
            m_IsReadOnly = m_Getter != null && m_Setter == null;
        }


        public string Id => m_Id;

        public Type Type => typeof(T);

        public UnityEngine.Object Owner => m_Owner;

        public string Description => m_Description;

        public bool IsReadOnly => m_IsReadOnly;

        public bool IsVolatile => m_IsVolatile;

        public string StringValue => ValueToString(Value);

        public T Value
        {
            get
            {
                if (IsVolatile)
                {
                    T newValue = m_Getter.Invoke();
                    // Compares against the cached value, so Changed fires once per real change
                    // even though the getter is polled on every read.
                    if (!EqualityComparer<T>.Default.Equals(m_Value, newValue))
                    {
                        m_Value = newValue;
                        Changed?.Invoke(this);
                    }
                }
                return m_Value;
            }
            set
            {
                // Assigning an equal value does nothing: no setter call and no event. Read-only
                // status is checked only in SetStringValue, not here.
                if (!EqualityComparer<T>.Default.Equals(m_Value, value))
                {
                    m_Value = value;
                    // The cache is updated before the setter runs. If the setter throws, Changed
                    // is skipped and the exception reaches the caller; SetStringValue catches and
                    // logs it.
                    m_Setter?.Invoke(value);
                    Changed?.Invoke(this);
                }
            }
        }

        public void SetValue(T value) => Value = value;

        public bool SetStringValue(string strValue)
        {
            // Returns false for a read-only variable, for text that fails to parse, or when
            // assignment throws, in which case the exception is logged.
            if (!IsReadOnly && TryParseValue(strValue, out T value))
            {
                try
                {
                    Value = value;
                    return true;
                }
                catch(Exception e)
                {
                    Log.Exception(e, this);
                }
            }
            return false;
        }

        /// <summary>
        /// Reading Value pulls a volatile variable from its getter and raises Changed if it moved;
        /// for a stored value the read has no effect.
        /// </summary>
        public void Sync() => _ = Value;


        protected abstract string ValueToString(T value);
        protected abstract bool TryParseValue(string strValue, out T value);

        public event Action<ICVar> Changed;
    }
}
