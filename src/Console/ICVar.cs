using System;

using UnityEngine;

namespace Scaffold.Console {
    /// <summary>
    /// Describe a CVar (Console Variable) that can be read externally.
    /// </summary>
    public interface ICVar {
        /// <summary>
        /// Gets the identifier of this CVar.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the basic <see cref="Type"/> of the CVar.
        /// </summary>
        Type Type { get; }
        
        /// <summary>
        /// Gets the <see cref="UnityEngine.Object"/> that owns this CVar.
        /// </summary>
        /// <seealso cref="UnityEngine.Object"/>
        UnityEngine.Object Owner { get; }

        /// <summary>
        /// Gets the help text that explains the use of this instance.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets whether this instance can have its value changed.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Gets whether this CVar can be stored in PlayerPrefs.
        /// </summary>
        bool IsVolatile { get; }

        /// <summary>
        /// Gets the current value of this CVar in its string representation.
        /// </summary>
        string StringValue { get; }

        /// <summary>
        /// Attempts to set the current value of this CVar using its string representation.
        /// </summary>
        /// <param name="strValue">>The new value of this CVar, as a string</param>
        /// <returns>true if the new value was accepted, false if not</returns>
        bool SetStringValue(string strValue);

        /// <summary>
        /// Ensure this CVar is synchronised with the CVar Manager.
        /// <para/>
        /// If this instance is called from game code, it is useful to call this in OnEnable,
        /// so that the game code can react to outside influences on the CVar's value.
        /// </summary>
        void Sync();

        /// <summary>
        /// Invoked when this CVar has its value changed externally, using the reference returned from TryGetCVar.
        /// </summary>
        event Action<ICVar> Changed;
    }

    /// <summary>
    /// Typed access to the same variable that StringValue exposes as text.
    /// </summary>
    public interface ICVar<T> : ICVar {
        T Value { get; set; }
    }
}
