using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Scaffold.UI
{
    /// <summary>
    /// A group of toggles for a UI. Toggles must be manually registered.
    /// </summary>
    public class UIToggleGroup : MonoBehaviour
    {
        #region Inspector Fields
        [SerializeField]
        private bool m_AllowAllOff;
        [SerializeField]
        private UIToggleable m_InitialValue;
        #endregion

        #region Private Data
        /// <summary>
        /// A set of all toggles currently controlled by this toggle group
        /// </summary>
        private readonly HashSet<UIToggleable> m_AllToggles = new HashSet<UIToggleable>();
        /// <summary>
        /// The currently selected toggle
        /// </summary>
        private UIToggleable m_Value;
        /// <summary>
        /// A boolean indicating if the toggle group is dirty (needs to be synced)
        /// </summary>
        private bool m_IsDirty;
        #endregion

        #region Unity Methods
        protected void Start()
        {
            if (m_InitialValue != null)
            {
                m_Value = m_InitialValue;
                // Sets the field before switching the toggle on, so the sync that follows keeps it
                // on. SetIsToggled is called with false flags, and this does not raise
                // ValueChanged.
                m_InitialValue.SetIsToggled(true, false, false);
            }

            SyncToggles();
        }

        protected void LateUpdate()
        {
            // Cleared before the work so the sync below runs once per frame at most. Set when
            // registering toggles.
            if (m_IsDirty)
            {
                m_IsDirty = false;

                // With no value yet, adopts a registered toggle that is on. When several are on,
                // the last one enumerated wins, and each assignment fires ValueChanged.
                if (m_Value == null)
                {
                    foreach (var toggle in m_AllToggles)
                    {
                        if (toggle.IsToggled)
                        {
                            Value = toggle;
                        }
                    }
                }

                // Forces every toggle to match the value, so with none selected all toggles are
                // switched off.
                SyncToggles();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The currently set value
        /// </summary>
        public UIToggleable Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                // Reference comparison. Setting the same toggle again neither re-syncs nor raises
                // ValueChanged.
                if (m_Value != value)
                {
                    m_Value = value;
                    // Toggles are synced before listeners run, so handlers see consistent states.
                    SyncToggles();
                    ValueChanged(this, m_Value);
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Occurs when the value has changed
        /// </summary>
        public event System.Action<UIToggleGroup, UIToggleable> ValueChanged = delegate (UIToggleGroup a, UIToggleable b) { };
        #endregion

        #region Methods
        /// <summary>
        /// Set the value of the toggle group (doesn't mark the toggle group as dirty)
        /// </summary>
        /// <param name="value">The new value</param>
        public void SetValue(UIToggleable value)
        {
            Value = value;
        }

        /// <summary>
        /// Register a UIToggle 
        /// </summary>
        /// <param name="toggle">The toggle to register</param>
        public void RegisterToggle(UIToggleable toggle)
        {
            if (toggle == null)
            {
                return;
            }

            if (m_AllToggles.Contains(toggle))
            {
                return;
            }

            // A toggle that is already on becomes the value before it joins the set, so the sync
            // run by the Value setter does not touch it yet.
            if (toggle.IsToggled)
            {
                Value = toggle;
            }

            m_IsDirty = true;

            m_AllToggles.Add(toggle);

            // Subscribed last, so the sync during registration does not call back here for this
            // toggle.
            toggle.IsToggledChanged.AddListener(Toggle_ValueChanged);
        }

        /// <summary>
        /// Unregister a toggle 
        /// </summary>
        /// <param name="toggle">The toggle to unregister</param>
        public void UnregisterToggle(UIToggleable toggle)
        {
            if (toggle == null)
            {
                return;
            }

            if (!m_AllToggles.Contains(toggle))
            {
                return;
            }

            if (toggle == m_Value)
            {
                // Clears the field directly, so unregistering the selected toggle raises no
                // ValueChanged and syncs nothing.
                m_Value = null;
            }

            m_AllToggles.Remove(toggle);

            toggle.IsToggledChanged.RemoveListener(Toggle_ValueChanged);
        }

        /// <summary>
        /// Synchronise all toggles to the correct value
        /// </summary>
        private void SyncToggles()
        {
            bool didRemoveNulls = false;

            foreach (var toggle in m_AllToggles)
            {
                // Destroyed Unity objects compare equal to null. They are skipped during the loop
                // and removed afterwards, because the set cannot change while it is being
                // enumerated.
                if (toggle == null)
                {
                    didRemoveNulls = true;
                    continue;
                }

                // Setting IsToggled may raise IsToggledChanged back into Toggle_ValueChanged. With
                // the value already equal to the target toggle, that re-entry changes nothing.
                toggle.IsToggled = toggle == m_Value;
            }

            if (didRemoveNulls)
            {
                m_AllToggles.RemoveWhere(t => t == null);
            }
        }

        private void Toggle_ValueChanged(UIToggleable toggle, bool value)
        {
            if (value)
            {
                Value = toggle;
            }
            else if(Value == toggle)
            {
                // Switching off the selected toggle only clears the value when all-off is allowed.
                // Otherwise the value stays, and the toggle is turned back on at once.
                if(m_AllowAllOff)
                {
                    Value = null;
                }
                else
                {
                    toggle.IsToggled = true;
                }
            }
        }
        #endregion
    }
}
