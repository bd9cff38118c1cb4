using System.Collections;
using Scaffold.Console;
using Scaffold.Platform;
using UnityEngine;

namespace Scaffold
{
    /// <summary>
    /// Component for handling a set of CVars marked as settings.
    /// Loads and stores the value for each setting on-demand, using
    /// <see cref="PlayerPrefsEx" /> for serialization.
    /// </summary>
    public sealed class SettingsManager : UnityEngine.MonoBehaviour, ISettingsManager
    {
        #region Unity Events

        private void Awake()
        {
            Services.Register<ISettingsManager>(this);
        }

        private System.Collections.IEnumerator Start()
        {
            // Wait one frame to let everyone else play nice and register cvars and settings
            yield return null;

            Load();
        }

        private void OnDestroy()
        {
            Services.Unregister<ISettingsManager>(this);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Unity also calls this with false on resume; only the pause side writes, so leaving
            // the app saves the settings even if quit is never reached.
            if (pauseStatus)
            {
                Save();
            }
        }

        private void OnApplicationQuit()
        {
            Save();
        }

        #endregion // Unity Events

        #region ISettingsManager Methods

        /// <summary>
        /// Loads all tracked settings.
        /// </summary>
        public void Load()
        {
            // We want to track as many potential failure states as possible, and log a warning for each one of them

            ICVarManager cvarMgr = Services.Get<ICVarManager>(false);
            // Without the manager nothing is loaded and no cvar changes.
            if (cvarMgr == null)
            {
                Log.Error("Unable to load settings: CVarManager does not exist", this, null, default(Log.Redirect));
                return;
            }

            foreach (var cvarId in m_CVarIds)
            {
                ICVar cvar = cvarMgr.GetCVar(cvarId);
                if (cvar == null)
                {
                    Log.Warning("Unable to load setting: CVar '" + cvarId + "' does not exist", this, null, default(Log.Redirect));
                    continue;
                }

                string savedValue;
                // On a first run nothing is saved yet, so each cvar keeps the value it already
                // has.
                if (PlayerPrefsEx.TryGetString(cvarId, out savedValue))
                {
                    // The pref exists, and we retrieved it
                    cvar.SetStringValue(savedValue);
                }
                else
                {
                    // The pref doesn't exist, or we failed to retrieve it
                    Log.Warning("Unable to load setting '" + cvarId + "': Keeping current value '" + cvar.StringValue + "'", this, null, default(Log.Redirect));
                }
            }
        }

        /// <summary>
        /// Saves all tracked settings.
        /// </summary>
        public void Save()
        {
            ICVarManager cvarMgr = Services.Get<ICVarManager>(false);
            // Returning early writes nothing, so earlier saved preferences stay as they were.
            if (cvarMgr == null)
            {
                Log.Error("Unable to save settings: CVarManager does not exist", this, null, default(Log.Redirect));
                return;
            }

            foreach (var cvarId in m_CVarIds)
            {
                ICVar cvar = cvarMgr.GetCVar(cvarId);
                if (cvar == null)
                {
                    Log.Warning("Unable to save setting: CVar '" + cvarId + "' does not exist", this, null, default(Log.Redirect));
                    continue;
                }

                // The cvar id is the preference key here and in Load, so renaming an id leaves its
                // old saved value unread.
                PlayerPrefsEx.SetString(cvarId, cvar.StringValue);
            }
        }

        #endregion // ISettingsManager Methods

        #region Inspector

        /// <summary>
        /// Set in the inspector; an empty array makes Load and Save do nothing, and a duplicate id
        /// is simply handled twice.
        /// </summary>
        [SerializeField] private string[] m_CVarIds = new string[0];

        #endregion // Inspector
    }
}
