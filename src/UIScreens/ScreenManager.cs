/*
 * Keeps screens and modals in numbered layers, each with a screen stack and a modal stack, and
 * works out what is shown and which screen gets input. Open, Close and unregister calls only edit
 * the layer stacks and set a dirty flag. When the flag is set, the Start coroutine rebuilds the
 * open, visible and modal lists on the next frame, picks the focus and calls Show or Hide and
 * Focus or Unfocus on every registered screen. Properties that read the rebuilt lists reflect the
 * last rebuild, while the per-layer getters read the stacks directly. Loading screen events also
 * mark the state dirty and withhold focus while loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Scaffold.DebugMonitors;
using Scaffold.Scenes;
using Scaffold.UI;
using UnityEngine;

namespace Scaffold.UIScreens
{
    /// <summary>
    /// A stack of screens where the last screen (A Canvas) receives input and
    /// other screens are updated but do not receive input.
    /// You can open a modal which is a cross-screen overlay screen that can be opened and closed.
    /// </summary>
    internal sealed class ScreenManager : MonoBehaviour, IScreenManager
    {
        /// <summary>
        /// Higher layer ids sit above lower ones, and within a layer the last list entry is the
        /// top.
        /// </summary>
        private sealed class Layer
        {
            public int LayerId;
            public readonly List<IUIScreenView> Stack = new();
            public readonly List<IUIScreenView> ModalStack = new();
            
            public IUIScreenView TopScreen => Stack.LastOrDefault();  
            public IUIScreenView TopModal => ModalStack.LastOrDefault();  
            public bool IsEmpty => !Stack.Any() && !ModalStack.Any();  
        }

        /// <summary>
        /// Every registered screen keyed by id; the rebuild walks all of these, whether or not they
        /// are open.
        /// </summary>
        private readonly Dictionary<string, IUIScreenView> m_AllScreens = new();
        /// <summary>
        /// Sorted by layer id ascending, so iteration runs bottom layer first and Keys.Last() is
        /// the highest layer.
        /// </summary>
        private readonly SortedDictionary<int, Layer> m_Layers = new();
        /// <summary>
        /// These lists and the current modal and focus fields are derived state, cleared and
        /// refilled only by the rebuild in Start.
        /// </summary>
        private readonly List<IUIScreenView> m_OpenScreens = new();
        private readonly List<IUIScreenView> m_VisibleScreens = new();
        private readonly List<IUIScreenView> m_OpenModals = new();

        private ServiceRef<ILoadingScreenManager> m_LoadingScreenManager;
        private IUIScreenView m_CurrentModal;
        private IUIScreenView m_CurrentFocus;
        /// <summary>
        /// Set by any change to the stacks or the loading state, and consumed by the next frame of
        /// the Start coroutine.
        /// </summary>
        private bool m_IsDirty;
        private bool m_IsLoading;

        #region MonoBehaviour Methods
        private void Awake()
        {
            Services.Register<IScreenManager>(this);
        }
        
        private IEnumerator Start()
        {
            // Subscribed only once, at start; if no loading screen manager is available then,
            // loading never withholds focus.
            if (m_LoadingScreenManager.Ref != null)
            {
                m_LoadingScreenManager.Ref.Showing += LoadingScreenManager_Showing;
                m_LoadingScreenManager.Ref.Hidden += LoadingScreenManager_Hidden;
            }

            while (true)
            {
                // No work is done on frames where nothing changed.
                if (!m_IsDirty)
                {
                    yield return null;
                    continue;
                }
                
                m_IsDirty = false;

                // Remove all empty layers.
                m_Layers.RemoveAll(kvp => kvp.Value.IsEmpty);
                
                // Clear all the stacks so we can rebuild them.
                m_OpenScreens.Clear();
                m_VisibleScreens.Clear();
                m_OpenModals.Clear();
                m_CurrentModal = null;

                // Loop through all the layers.
                foreach (var layer in m_Layers.Values)
                {
                    // Add the current stack to the open screens.
                    m_OpenScreens.AddRange(layer.Stack);
                    m_OpenModals.AddRange(layer.ModalStack);
                    
                    // If there is a screen, add the top of the stack.
                    var topScreen = layer.TopScreen;
                    // A screen in a higher layer clears any modal picked from a lower layer, so a
                    // modal stays current only when no later layer has a screen. Example: layer 0
                    // holds modal M and layer 1 holds screen S; M stays visible, but the current
                    // modal is cleared and focus goes to S.
                    if (topScreen != null)
                    {
                        m_VisibleScreens.Add(topScreen);
                        m_CurrentModal = null;
                    }
                    
                    // Always add the top modal if there is one.
                    var topModal = layer.TopModal;
                    // Each layer's top modal is visible, and it becomes the current modal until a
                    // higher layer replaces or clears it. Example: layer 0 has screens A and B,
                    // and layer 2 has screen C and modal M; the visible list is B, C, M and M is
                    // current.
                    if (topModal != null)
                    {
                        m_VisibleScreens.Add(topModal);
                        m_CurrentModal = topModal;
                    }
                }

                // The top modal above all others, no matter what layer it came from, is the CurrentModal.
                if (m_CurrentModal != null)
                {
                    m_VisibleScreens.Add(m_CurrentModal);
                }
                
                // Give input focus to the current modal, or the last item in the stack.
                // If we're loading, the loading screen owns input.
                if (!m_IsLoading)
                {
                    // Without a current modal, focus goes to the last visible entry, which is the
                    // top screen of the highest layer.
                    m_CurrentFocus = m_CurrentModal ?? m_VisibleScreens.LastOrDefault();
                }
                else
                {
                    // While loading, no registered screen has input.
                    m_CurrentFocus = null;
                }
                SelectionHelper.ClearSelected();
                
                // Hide any screen that shouldn't be visible and give focus to the current focus.
                // All the screens that are open must be visible.
                foreach (var screen in m_AllScreens.Values)
                {
                    if (screen == null)
                        continue;
                    
                    // Every registered screen is shown or hidden and focused or unfocused on each
                    // rebuild, not only the ones whose state changed.
                    var shouldBeVisible = m_VisibleScreens.Contains(screen);
                    var shouldHaveInput = screen == m_CurrentFocus;
                    if (shouldBeVisible)
                    {
                        screen.Show(false, false);
                    }
                    else
                    {
                        screen.Hide(false, false);
                    }

                    if (shouldHaveInput)
                    {
                        screen.Focus(false, false);
                    }
                    else
                    {
                        screen.Unfocus(false, false);
                    }
                }

                yield return null;
            }
        }

        private void OnDestroy()
        {
            Services.Unregister<IScreenManager>(this);
            if (m_LoadingScreenManager.HasRef)
            {
                m_LoadingScreenManager.Ref.Showing -= LoadingScreenManager_Showing;
                m_LoadingScreenManager.Ref.Hidden -= LoadingScreenManager_Hidden;
            }
        }
        #endregion

        #region IScreenManager Implementation
        public IEnumerable<string> AllRegisteredScreenIds => m_AllScreens.Keys;
        public IEnumerable<IUIScreenView> AllRegisteredScreens => m_AllScreens.Values;
        
        public void RegisterScreen(IUIScreenView screen)
        {
            if (screen == null)
                return;
            
            // Must have a unique id.
            if (!m_AllScreens.TryAdd(screen.Id, screen))
            {
                // A duplicate id keeps the screen registered first and only logs an error.
                Log.Error($"Screen already registered: '<b>{screen.Id}</b>'", this, screen);
            }
        }

        public void UnregisterScreen(IUIScreenView screen)
        {
            if (screen == null)
                return;

            // The screen is hidden and unfocused at once. The rebuild only walks registered
            // screens, so it would no longer reach this one once it leaves the registry.
            screen.Unfocus(true, true);
            screen.Hide(true, true);
            
            foreach (var layer in m_Layers.Values)
            {
                // The screen is removed from every layer it appears in; the flag is set only if
                // some stack held it.
                m_IsDirty |= layer.Stack.Remove(screen);
                m_IsDirty |= layer.ModalStack.Remove(screen);
            }

            if (!m_AllScreens.Remove(screen.Id))
            {
                Log.Error($"Screen not registered: '<b>{screen.Id}</b>'", this, screen);
            }
        }

        public IUIScreenView GetScreenById(string screenId)
        {
            if (string.IsNullOrWhiteSpace(screenId))
                return null;

            m_AllScreens.TryGetValue(screenId, out IUIScreenView screen);
            return screen;
        }

        public IEnumerable<int> AllLayerIds => m_Layers.Keys;
        
        /// <summary>
        /// Highest layer id present, or -1 when there are none; layers emptied since the last
        /// rebuild still count until the rebuild removes them.
        /// </summary>
        public int ActiveLayerId => GetTopLayerId();

        public IEnumerable<IUIScreenView> AllOpenScreens => m_OpenScreens;
        
        public IEnumerable<IUIScreenView> AllVisibleScreens => m_VisibleScreens;
        
        /// <summary>
        /// Top screen of the highest layer that has screens, as of the last rebuild.
        /// </summary>
        public IUIScreenView ActiveScreen => m_OpenScreens.LastOrDefault();
        
        public IEnumerable<IUIScreenView> GetOpenScreensInLayer(int layerId)
        {
            var layer = GetLayer(layerId);
            return layer == null ? Enumerable.Empty<IUIScreenView>() : layer.Stack;
        }

        public IUIScreenView GetVisibleScreenInLayer(int layerId)
        {
            var layer = GetLayer(layerId);
            return layer?.Stack.LastOrDefault();
        }

        public IEnumerable<IUIScreenView> AllOpenModals => m_OpenModals;

        public IUIScreenView VisibleModal => m_CurrentModal;
        
        public bool IsModal => m_CurrentModal != null;
        
        public IEnumerable<IUIScreenView> GetOpenModalsInLayer(int layerId)
        {
            var layer = GetLayer(layerId);
            return layer == null ? Enumerable.Empty<IUIScreenView>() : layer.ModalStack;
        }

        public IUIScreenView GetVisibleModalInLayer(int layerId)
        {
            var layer = GetLayer(layerId);
            var visible = layer?.ModalStack?.LastOrDefault();
            // Returns the layer's top modal only when it is also the global current modal, so a
            // modal covered by a higher layer's screen or modal gives null.
            return visible == m_CurrentModal ? visible : null;
        }
        
        public IUIScreenView Focused => m_CurrentFocus;
        
        public bool CanClose(int layerId)
        {
            var layer = GetLayer(layerId);
            return layer?.Stack?.Any() == true || layer?.ModalStack?.Any() == true;
        }

        public IUIScreenView OpenScreen(string screenId, bool canPop)
        {
            bool Validate()
            {
                if (string.IsNullOrWhiteSpace(screenId))
                {
                    Log.Error("Screen id is null or empty", this);
                    return false;
                }
            
                if (GetScreenById(screenId) == null)
                {
                    Log.Error($"Screen id '<b>{screenId}</b>' is not registered", this);
                    return false;
                }
                
                return true;
            }

            if (!Validate())
                return null;

            var screenInstance = GetScreenById(screenId);
            if (!OpenScreen(screenInstance, canPop))
                return null;
            
            return screenInstance;
        }
        
        public bool OpenScreen(IUIScreenView screen, bool canPop)
        {
            bool Validate()
            {
                if (screen == null)
                {
                    Log.Error("Screen is null", this);
                    return false;
                }

                if (!m_AllScreens.ContainsValue(screen))
                {
                    Log.Error($"Screen '<b>{screen.Id}</b>' is not registered", this, screen);
                    return false;
                }
            
                if (!screen.CanOpen)
                {
                    Log.Error($"Screen '<b>{screen.Id}</b>' cannot be opened", this);
                    return false;
                }

                // With canPop, the screen is pushed onto its layer's stack and refused if it is
                // already open in any layer. Without canPop, the layer is emptied first, modals
                // included, so the screen replaces everything there. This CloseAll runs during
                // validation, before the layer id is checked.
                if (canPop)
                {
                    if (m_Layers.Values.Any(l => l.Stack.Contains(screen)))
                    {
                        Log.Error($"Screen '<b>{screen.Id}</b>' is already open", this, screen);
                        return false;
                    }
                }
                else
                {
                    // Not allowed to pop, so close all others.
                    CloseAll(screen.LayerId);
                }

                return true;
            }

            if (!Validate())
                return false;

            // A negative layer id is rejected here; any other id creates the layer on first use.
            var layer = GetOrCreateLayer(screen.LayerId);
            if (layer == null)
            {
                Log.Error($"Invalid layer id <b>'{screen.LayerId}'</b>", this, screen);
                return false;
            }
                
            layer.Stack.Add(screen);
            m_IsDirty = true;
            return true;
        }

        public IUIScreenView OpenModal(string modalId)
        {
            bool Validate()
            {
                if (string.IsNullOrWhiteSpace(modalId))
                {
                    Log.Error("Modal id is null or empty", this);
                    return false;
                }
            
                if (GetScreenById(modalId) == null)
                {
                    Log.Error($"Modal id '<b>{modalId}</b>' is not registered", this);
                    return false;
                }

                return true;
            }

            if (!Validate())
                return null;

            var modalInstance = GetScreenById(modalId);
            if (!OpenModal(modalInstance))
                return null;
            
            return modalInstance;
        }

        public bool OpenModal(IUIScreenView modal)
        {
            bool Validate()
            {
                if (modal == null)
                {
                    Log.Error("Modal is null", this);
                    return false;
                }

                if (!m_AllScreens.ContainsValue(modal))
                {
                    Log.Error($"Modal '<b>{modal.Id}</b>' is not registered", this, modal);
                    return false;
                }
            
                if (!modal.CanOpen)
                {
                    Log.Error($"Modal id '<b>{modal.Id}</b>' cannot be opened", this);
                    return false;
                }

                // A modal can sit in only one modal stack at a time, and opening it again fails
                // instead of moving it to the top.
                if (m_Layers.Values.Any(l => l.ModalStack.Contains(modal)))
                {
                    Log.Error($"Modal '<b>{modal.Id}</b>' is already open", this, modal);
                    return false;
                }

                return true;
            }

            if (!Validate())
                return false;

            var layer = GetOrCreateLayer(modal.LayerId);
            if (layer == null)
            {
                Log.Error($"Invalid layer id <b>'{modal.LayerId}'</b>", this, modal);
                return false;
            }

            layer.ModalStack.Add(modal);
            m_IsDirty = true;

            return true;
        }

        public bool Close()
        {
            // Closes whatever had input at the last rebuild; during loading the focus is null, so
            // nothing is closed.
            var screen = Focused;
            return screen != null && Close(screen);
        }

        public bool Close(IUIScreenView screen)
        {
            if (screen == null)
                return false;

            bool closed = false;
            foreach (var layer in m_Layers.Values)
            {
                // Every layer is searched; an emptied layer stays until the rebuild drops it.
                closed |= layer.Stack.Remove(screen);
                closed |= layer.ModalStack.Remove(screen);
            }

            m_IsDirty |= closed;
            return closed;
        }

        public bool Close(int layerId)
        {
            var layer = GetLayer(layerId);
            if (layer == null)
                return false;

            // A layer's top modal closes before any of its screens.
            var screen = layer.TopModal ?? layer.TopScreen;
            if (screen == null)
                return false;

            return Close(screen);
        }

        public void CloseAll()
        {
            foreach (var layer in m_Layers.Values)
            {
                layer.Stack.Clear();
                layer.ModalStack.Clear();
            }
            // All layers are dropped immediately, so ActiveLayerId reads -1 at once.
            m_Layers.Clear();
            m_IsDirty = true;
        }

        public void CloseAll(int layerId)
        {
            var layer = GetLayer(layerId);
            if (layer == null)
                return;

            // Dirty only if the layer held something; the empty layer is removed at the next
            // rebuild.
            m_IsDirty |= layer.Stack.Any();
            m_IsDirty |= layer.ModalStack.Any();
            
            layer.Stack.Clear();
            layer.ModalStack.Clear();
        }
        #endregion

        #region LoadingScreenManager Event Handlers
        private void LoadingScreenManager_Showing()
        {
            // Loading changes only focus, not visibility, and takes effect at the next rebuild.
            m_IsLoading = true;
            m_IsDirty = true;
        }

        private void LoadingScreenManager_Hidden()
        {
            m_IsLoading = false;
            m_IsDirty = true;
        }
        #endregion

        #region Private Methods
        private Layer GetOrCreateLayer(int layerId)
        {
            // Negative ids are invalid and never stored.
            if (layerId < 0)
                return null;
            
            m_Layers.TryGetValue(layerId, out var layer);
            if (layer == null)
            {
                layer = new Layer();
                m_Layers.Add(layerId, layer);
            }
            return layer;
        }
        
        private Layer GetLayer(int layerId)
        {
            if (layerId < 0)
                return null;
            
            m_Layers.TryGetValue(layerId, out var layer);
            return layer;
        }
        
        private int GetTopLayerId() => !m_Layers.Any() ? -1 : m_Layers.Keys.Last();
        #endregion
    }
}
