using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Scaffold.Console {
    /// <summary>
    /// Manages access to CVars (Console Variables).
    /// </summary>
    public interface ICVarManager {
        
        /// <summary>
        /// Gets all CVars that have been registered with the CVar Manager.
        /// </summary>
        IEnumerable<ICVar> AllCVars { get; }
        
        /// <summary>
        /// Gets the identifier of all CVars that have been registered with the CVar Manager.
        /// </summary>
        IEnumerable<string> AllIds { get; }
        
        /// <summary>
        /// Tries to get the CVar associated with the given <paramref name="varId"/> from the CVar Manager.
        /// </summary>
        /// <param name="varId">The CVar identifier to look for.</param>
        /// <param name="cvar">The CVar object, if found</param>
        /// <returns>true if the CVar was found, otherwise false.</returns>
        bool TryGetCVar(string varId, out ICVar cvar);

        /// <summary>
        /// Gets the CVar associated with the given <paramref name="varId"/> from the CVar Manager.
        /// </summary>
        /// <param name="varId">The CVar identifier to look for.</param>
        /// <returns>The CVar object if found, otherwise null.</returns>
        ICVar GetCVar(string varId);
        
        /// <summary>
        /// Sets the CVar associated with the given <paramref name="varId"/> from the CVar Manager to a new value.
        /// </summary>
        /// <param name="varId">The CVar identifier to look for</param>
        /// <param name="value">The new value of the CVar</param>
        /// <returns>true if the new value was accepted, false if not</returns>
        bool SetValue(string varId, string value);

        /// <summary>
        /// Tries to get the value of the CVar associated with the given <paramref name="varId"/> from the CVar Manager.
        /// </summary>
        /// <param name="varId">The CVar identifier to look for.</param>
        /// <param name="value">The CVar's current value, if found.</param>
        /// <returns>true if the value was found, false if not</returns>
        bool TryGetValue(string varId, out string value);

        /// <summary>
        /// Attempts to register the given CVar instance with the CVar Manager.
        /// </summary>
        /// <param name="var">The CVar object to register</param>
        /// <returns>true if the CVar was registered, or false if the CVar's ID already exists.</returns>
        bool Register(ICVar var);

        /// <summary>
        /// Unregisters a CVar from the CVar Manager.
        /// </summary>
        /// <param name="owner">The owner of the CVar to unregister.</param>
        /// <param name="varId">The CVar identifier to look for.</param>
        void Unregister(UnityEngine.Object owner, string varId);

        /// <summary>
        /// Unregisters all CVars owned by the given <see cref="UnityEngine.Object"/>.
        /// </summary>
        /// <param name="owner">The owner of the CVars to unregister.</param>
        void UnregisterAll(UnityEngine.Object owner);
    }
}
