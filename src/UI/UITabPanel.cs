/*
 * Manages a set of tabs, each pairing a toggle with an optional panel and objects that are
 * switched on while the tab is selected. A selected index changes through the SelectedID setter, a
 * toggle turning on, the previous and next buttons, registration changes or visibility changes.
 * Each change ends in Sync, which shows the selected tab's panel, hides the rest, sets the
 * toggles, and hides the toggles of tabs marked invisible. Button listeners are added on
 * activation and removed on deactivation; toggle listeners are added at start and when a tab is
 * registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace Scaffold.UI
{
    public class UITabPanel : LifecycleBehaviour
    {
        // - Public Properties ---------------------------
        public event Action<int> SelectedIdChanged;
        public event Action PanelShown;

        public int SelectedID
        {
            get => m_SelectedID;
            set
            {
                // Out-of-range values are clamped to the first or last tab. This setter does not
                // check m_IsVisible, so a hidden tab can be selected here.
                value = Mathf.Clamp(value, 0, m_Tabs.Count-1);
                if(m_SelectedID!=value)
                {
                    m_SelectedID = value;
                    Sync(false);
                    // Listeners hear only real changes, and only after Sync has applied them.
                    SelectedIdChanged?.Invoke(m_SelectedID);
                }
            }
        }

        // - Public Methods ---------------------------

        public int GetTabID(UIToggleable tabToggle)
        {
            if(tabToggle!=null)
            { return m_Tabs.FindIndex(i => i.m_TabToggle==tabToggle); }
            return -1;
        }

        public int GetPanelID(UIShowable panel)
        {
            if(panel!=null)
            { return m_Tabs.FindIndex(i => i.m_Panel==panel); }
            return -1;
        }

        public void ClearTabs()
        {
            // Tabs are removed from the end so the remaining indices stay valid during the loop.
            for(int i = m_Tabs.Count-1;i>=0;i--)
            {
                UnregisterTab(i);
            }

            m_SelectedID = -1;
        }

        public int RegisterTab(UIToggleable tabToggle,
                               UIShowable panel,
                               IEnumerable<GameObject> enableWhenVisible)
        {
            if(tabToggle!=null)
            {
                // The enable list is copied with ToArray, so later changes to the caller's
                // collection are not seen.
                var info = new TabInfo
                {
                    m_TabToggle = tabToggle,
                    m_Panel = panel,
                    m_EnableWhenVisible = enableWhenVisible!=null ? enableWhenVisible.ToArray() : null,
                    m_IsVisible = true
                };

                // The toggle is hooked so it reports changes from the start. Sync(true) then
                // applies the current selection at once, and the new tab's panel stays hidden
                // unless its index is the selected one.
                HookTab(tabToggle);
                m_Tabs.Add(info);

                Sync(true);
                // The returned ID is a list index; it shifts down when an earlier tab is
                // unregistered.
                return m_Tabs.Count-1;
            }

            return -1;
        }

        public void UnregisterTab(int tabID)
        {
            if(tabID>=0 && tabID<m_Tabs.Count)
            {
                TabInfo info = m_Tabs[tabID];

                if(info.m_TabToggle!=null)
                { UnhookTab(info.m_TabToggle); }
                m_Tabs.RemoveAt(tabID);
                // An earlier tab's removal shifts the selected tab down one, so it stays selected.
                // Keeps the selection in range: removing the last of three tabs while index 2 is
                // selected moves the selection to 1.
                if(tabID<m_SelectedID)
                { m_SelectedID--; }
                m_SelectedID = Mathf.Clamp(m_SelectedID, 0, m_Tabs.Count-1);

                Sync(false);
            }
        }

        public void SetTabVisible(int tabID, bool isVisible)
        {
            if(tabID>=0 && tabID<m_Tabs.Count)
            {
                TabInfo info = m_Tabs[tabID];

                if(info.m_IsVisible!=isVisible)
                {
                    info.m_IsVisible = isVisible;
                    // TabInfo is a struct, so the changed copy must be written back into the list.
                    m_Tabs[tabID] = info;

                    if(m_SelectedID==tabID)
                    {
                        // A hidden selected tab passes the selection to the first visible tab, or
                        // -1 when none is visible; SelectedIdChanged is not raised for this move.
                        m_SelectedID = m_Tabs.FindIndex(t => t.m_IsVisible);
                    }

                    Sync(false);
                }
            }
        }

        public void Previous()
        {
            if(m_Tabs.Count==0)
                return;

            int newId = m_SelectedID;
            // With no selection, the last tab counts as current, so the loop checks every tab
            // once.
            int currentId = newId<0 ? m_Tabs.Count-1 : newId;
            do
            {
                // Adding Count-1 instead of subtracting 1 keeps the operand non-negative, so 0
                // wraps to the last index; e.g. 3 tabs with 0 selected and 2 hidden check 2, then
                // pick 1. The loop ends back on the current tab, so if only it is visible nothing
                // changes.
                newId = (newId + m_Tabs.Count - 1) % m_Tabs.Count;
                if(m_Tabs[newId].m_IsVisible)
                {
                    SelectedID = newId;
                    return;
                }
            } while(newId!=currentId);
        }

        public void Next()
        {
            if(m_Tabs.Count==0)
                return;

            int newId = m_SelectedID;
            int currentId = newId<0 ? m_Tabs.Count-1 : newId;
            do
            {
                // Mirror of Previous: with no selection, (-1+1) % Count starts the search at tab
                // 0.
                newId = (newId + 1) % m_Tabs.Count;
                if(m_Tabs[newId].m_IsVisible)
                {
                    SelectedID = newId;
                    return;
                }
            } while(newId!=currentId);
        }

        // - LifecycleBehaviour Methods ---------------------------
        protected override void OnStart()
        {
            base.OnStart();

            foreach(TabInfo info in m_Tabs)
            {
                // Tabs already in the serialised list never pass through RegisterTab, so they are
                // hooked here.
                HookTab(info.m_TabToggle);
            }
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            // Panels are synced with immediate set to true both when the behaviour activates and
            // when it deactivates.
            Sync(true);

            m_PrevButton.Ref()?.Clicked?.AddListener(PrevButton_Clicked);
            m_NextButton.Ref()?.Clicked?.AddListener(NextButton_Clicked);
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            Sync(true);

            m_PrevButton.Ref()?.Clicked?.RemoveListener(PrevButton_Clicked);
            m_NextButton.Ref()?.Clicked?.RemoveListener(NextButton_Clicked);
        }

        protected override void OnDestroyed()
        {
            base.OnDestroyed();

            foreach(TabInfo info in m_Tabs)
            {
                UnhookTab(info.m_TabToggle);
            }
        }

        // - Internal Methods ---------------------------
        private void Sync(bool immediate)
        {
            for(int i = 0;i<m_Tabs.Count;i++)
            {
                var info = m_Tabs[i];

                // Here isVisible means "is the selected tab". The tab's own m_IsVisible flag only
                // decides whether its toggle object is active.
                bool isVisible = i==m_SelectedID;

                info.m_TabToggle.Ref()?.gameObject.SetActive(info.m_IsVisible);
                info.m_TabToggle.Ref()?.SetIsToggled(isVisible, true, false);
                info.m_Panel.Ref()?.SetShown(isVisible, immediate, Panel_ShowComplete);

                if(info.m_EnableWhenVisible!=null)
                {
                    foreach(GameObject go in info.m_EnableWhenVisible)
                    {
                        go.Ref()?.SetActive(isVisible);
                    }
                }
            }
        }

        private void HookTab(UIToggleable tabToggle)
        {
            if(tabToggle!=null)
            {
                tabToggle.IsToggledChanged.AddListener(TabToggle_ValueChanged);
            }
        }

        private void UnhookTab(UIToggleable tabToggle)
        {
            if(tabToggle!=null)
            {
                tabToggle.IsToggledChanged.RemoveListener(TabToggle_ValueChanged);
            }
        }

        // - Callbacks ---------------------------
        private void PrevButton_Clicked(UIClickable clickable)
        {
            Previous();
        }

        private void NextButton_Clicked(UIClickable clickable)
        {
            Next();
        }

        private void TabToggle_ValueChanged(UIToggleable tabToggle, bool value)
        {
            if(value)
            {
                // Only a toggle turning on selects its tab; turning off is ignored.
                SelectedID = GetTabID(tabToggle);
            }
        }

        private void Panel_ShowComplete()
        {
            PanelShown?.Invoke();
        }

        [Serializable]
        private struct TabInfo
        {
            public UIToggleable m_TabToggle;
            public UIShowable m_Panel;
            public GameObject[] m_EnableWhenVisible;
            public bool m_IsVisible;
        }

        [SerializeField]
        private UIComponent m_PrevButton = default;

        [SerializeField]
        private UIComponent m_NextButton = default;

        [SerializeField]
        private List<TabInfo> m_Tabs = new List<TabInfo>();

        /// <summary>
        /// -1 means no tab is selected.
        /// </summary>
        [SerializeField]
        private int m_SelectedID = -1;
    }

}
