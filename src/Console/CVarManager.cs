/*
 * Service-registered registry of console variables keyed by id, where each entry records the
 * object that owns it. Awake publishes the manager through Services, and OnDestroy removes this
 * component's own variables before withdrawing it. Lookup, string get and string set all go
 * through TryGetCVar, so an unknown id yields false or null rather than an exception.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scaffold.Console
{
    [AddComponentMenu("Scaffold/Console/CVar Manager")]
    public class CVarManager : MonoBehaviour, ICVarManager
    {
        private readonly Dictionary<string, ICVar> m_CVars = new Dictionary<string, ICVar>();

        protected void Awake()
        {
            Services.Register<ICVarManager>(this);
        }

        protected void OnDestroy()
        {
            UnregisterAll(this);
            Services.Unregister<ICVarManager>(this);
        }

        public IEnumerable<ICVar> AllCVars => m_CVars.Values;

        public IEnumerable<string> AllIds => m_CVars.Keys;

        public bool TryGetCVar(string varId, out ICVar cvar)
            => m_CVars.TryGetValue(varId, out cvar);

        public ICVar GetCVar(string varId)
            => TryGetCVar(varId, out var cvar) ? cvar : null;

        /// <summary>
        /// False either when the id is unknown or when the variable's own SetStringValue rejects
        /// the text.
        /// </summary>
        public bool SetValue(string varId, string value)
            => TryGetCVar(varId, out var var) && var.SetStringValue(value);

        public bool TryGetValue(string varId, out string value)
        {
            if(TryGetCVar(varId, out var cvar))
            {
                value = cvar.StringValue;
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        /// Checks run in the order null variable, null owner, blank id, duplicate id; the first
        /// failure logs and returns false, and an existing registration is never replaced.
        /// </summary>
        public bool Register(ICVar var)
        {
            if(var == null)
            {
                Log.Error("CVar is null", this);
                return false;
            }
            if(var.Owner == null)
            {
                Log.Error("Owner is null", this);
                return false;
            }
            if(string.IsNullOrWhiteSpace(var.Id))
            {
                Log.Error("Id is empty", this);
                return false;
            }
            if(m_CVars.ContainsKey(var.Id))
            {
                Log.Error("Id is already registered: '<b>" + var.Id + "</b>'", this);
                return false;
            }

            m_CVars.Add(var.Id, var);
            return true;
        }

        /// <summary>
        /// Only the owner that registered an id can remove it; a missing or mismatched owner logs
        /// an error and leaves the entry in place.
        /// </summary>
        public void Unregister(Object owner, string varId)
        {
            if(owner == null)
            {
                Log.Error("Owner is null", this);
                return;
            }
            if(string.IsNullOrWhiteSpace(varId))
            {
                Log.Error("VarId is empty", this);
                return;
            }
            if(!m_CVars.TryGetValue(varId, out var var))
            {
                Log.Error("VarId wasn't registered: '<b>" + varId + "</b>'", this);
                return;
            }
            if(var.Owner != owner)
            {
                Log.Error("VarId was registered by a different owner: '<b>" + varId + "</b>'", this);
                return;
            }

            m_CVars.Remove(varId);
        }

        public void UnregisterAll(Object owner)
        {
            if(owner == null)
            {
                Log.Error("Owner is null", this);
                return;
            }

            // Removes each entry whose variable names this owner, in one pass; entries of other
            // owners stay.
            m_CVars.RemoveAll(kvp => kvp.Value.Owner == owner);
        }
    }
}
