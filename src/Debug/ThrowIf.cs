using System;

namespace Scaffold.Debug
{
    /// <summary>
    /// Automatic parameter validation that raises exceptions for C# parameters and properties. Typically useful for type checking
    /// before calling functions and properties.
    /// </summary>
    public static class ThrowIf
    {
        /// <summary>
        /// Throws If <paramref name="value"/> is null.
        /// </summary>
        /// <param name="value">Object value being validated.</param>
        /// <param name="message">Message to include in the exception being thrown.</param>
        [UnityEngine.HideInCallstack]
        public static void IsNull(object value, string message = null)
        {
            // Unlike Assert, these checks are never stripped and always throw an
            // ArgumentException, with a null message when none is given.
            if (value == null)
            {
                throw new ArgumentException(message);
            }
        }

        /// <summary>
        /// Throws If <paramref name="value"/> is not null.
        /// </summary>
        /// <param name="value">Object value being validated.</param>
        /// <param name="message">Message to include in the exception being thrown.</param>
        [UnityEngine.HideInCallstack]
        public static void IsNotNull(object value, string message = null)
        {
            // Throws when the value is set, for example to guard a field against being assigned
            // twice.
            if (value != null)
            {
                throw new ArgumentException(message);
            }
        }

        /// <summary>
        /// Throws If <paramref name="value"/> is true.
        /// </summary>
        /// <param name="value">Boolean value being validated.</param>
        /// <param name="message">Message to include in the exception being thrown.</param>
        [UnityEngine.HideInCallstack]
        public static void IsTrue(bool value, string message = null)
        {
            // Throws on true, so the condition passed in describes the bad case.
            if(value == true)
            {
                throw new ArgumentException(message);
            }
        }

        /// <summary>
        /// Throws If <paramref name="value"/> is false.
        /// </summary>
        /// <param name="value">Boolean value being validated.</param>
        /// <param name="message">Message to include in the exception being thrown.</param>
        [UnityEngine.HideInCallstack]
        public static void IsFalse(bool value, string message = null)
        {
            // Throws on false, so the condition passed in describes the required case.
            if (value == false)
            {
                throw new ArgumentException(message);
            }
        }
    }
}
