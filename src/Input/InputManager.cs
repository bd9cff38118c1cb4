/*
 * Decides which Input System action maps are enabled, which control scheme is applied, and how the
 * mouse cursor looks and is locked, all from registrations made by other objects. Owners register
 * layers, action-map blocks, mouse visibility requests and cursors, and each change only marks the
 * manager dirty. ResolveIsDirty, called from LateUpdate, applies the pending scheme and binding
 * masks, picks the highest registered layer, enables the global maps plus the unblocked maps of
 * that layer, and then applies cursor visibility, lock mode and texture. Input System, focus and
 * loading-screen events feed the shared state: the last input time, the loading flag and automatic
 * scheme switches. Interactive rebinding and an "input" console command that prints the manager's
 * state are built on the same state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scaffold.Console;
using Scaffold.Scenes;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;
using UnityEngine.InputSystem.Utilities;
using static Scaffold.Console.IConsoleManager;
using HotSpot = UnityEngine.Vector2;
using Object = UnityEngine.Object;

#pragma warning disable 0414

namespace Scaffold.Input
{
    [AddComponentMenu("Scaffold/Input/Input Manager")]
    internal sealed partial class InputManager : MonoBehaviour, IInputManager
    {
        [SerializeField] Key m_DebugToggleKey = Key.Backquote;
        /// <summary>
        /// Source of the action assets, schemes, scheme info and layers. When null, Awake registers
        /// the service and stops, so no maps are collected and no callbacks are hooked, and
        /// SyncLayer yields no layer.
        /// </summary>
        [SerializeField] InputManagerSettings m_Settings = null;
        /// <summary>
        /// When false, SetScheme rejects every non-forced switch, including the automatic ones
        /// requested from scheme actions.
        /// </summary>
        [SerializeField] bool m_AllowSchemeSwitching = true;
        /// <summary>
        /// Checked in SchemeAction_Performed; when false, performing a scheme's switch action
        /// changes nothing.
        /// </summary>
        [SerializeField] bool m_AutoSwitchScheme = true;

        /// <summary>
        /// Looked up through the service registry. Start subscribes to the loading screen's Showing
        /// and Hiding events only if a reference is found.
        /// </summary>
        ServiceRef<ILoadingScreenManager>           m_LoadingScreenManager = new();
        /// <summary>
        /// m_CurrentScheme is the applied scheme and m_NextScheme the requested one. SetScheme only
        /// writes m_NextScheme; ResolveIsDirty copies it over, updates the binding masks and raises
        /// SchemeChanged when the two differ.
        /// </summary>
        Schemes                                     m_CurrentScheme = Schemes.None;
        Schemes                                     m_NextScheme = Schemes.None;
        /// <summary>
        /// Holds one entry per owner and layer pair; SyncLayer chooses the active layer from these
        /// entries.
        /// </summary>
        readonly List<LayerRegistration>            m_LayerRegistry = new();
        /// <summary>
        /// Holds the maps that are enabled whenever the manager is active, whatever the layer or
        /// blocks: the scheme action maps plus the maps of layers marked global. Filled once in
        /// Awake.
        /// </summary>
        readonly HashSet<InputActionMap>            m_GlobalActionMaps = new();
        /// <summary>
        /// Holds the maps of non-global layers. They are enabled only while their layer is the
        /// active one and they are not blocked.
        /// </summary>
        readonly HashSet<InputActionMap>            m_NonGlobalActionMaps = new();
        /// <summary>
        /// Holds one entry per owner and map pair. The same map may be blocked by several owners
        /// and stays blocked until each of them unregisters.
        /// </summary>
        readonly List<ActionMapBlockRegistration>   m_ActionMapBlocks = new();
        /// <summary>
        /// Rebuilt by SyncActionMaps from the block registrations on every resolve.
        /// </summary>
        readonly HashSet<InputActionMap>            m_BlockedActionMaps = new();
        /// <summary>
        /// Holds the maps SyncActionMaps chose to enable on the last resolve; it is empty whenever
        /// IsActive was false at that time.
        /// </summary>
        readonly HashSet<InputActionMap>            m_EnabledActionMaps = new();
        /// <summary>
        /// Holds at most one visibility registration per owner; RegisterMouseVisibility enforces
        /// this.
        /// </summary>
        readonly List<MouseVisibilityRegistration>  m_MouseVisibilityRegistry = new();
        /// <summary>
        /// Kept sorted by ascending priority, so the last entry is the cursor that gets shown.
        /// </summary>
        readonly List<MouseCursorRegistration>      m_MouseCursorRegistry = new();
        /// <summary>
        /// The active layer as chosen by SyncLayer on the last resolve. LayerChanged fires only
        /// when this reference changes.
        /// </summary>
        InputActionLayer                            m_Layer;
        bool                                        m_IsMouseVisible = false;
        /// <summary>
        /// True while the loading screen shows. It makes IsActive false, so every action map is
        /// disabled while mouse handling still runs.
        /// </summary>
        bool                                        m_IsLoading = false;
        /// <summary>
        /// Set by every mutating call and cleared only at the end of ResolveIsDirty, so many
        /// changes within one frame cost a single resolve.
        /// </summary>
        bool                                        m_IsDirty = false;
        /// <summary>
        /// Unscaled time of the last action change notification; it stays float.MinValue until the
        /// first notification arrives.
        /// </summary>
        float                                       m_LastInputTime = float.MinValue;
        /// <summary>
        /// Toggled by SetEnabled and forced back to true when the application regains focus.
        /// </summary>
        bool                                        m_IsEnabled = true;
        /// <summary>
        /// Non-null only between PerformRebind and its completion or cancellation. m_RebindAction
        /// keeps the action being rebound so the rebind events can pass it on.
        /// </summary>
        InputActionRebindingExtensions.RebindingOperation   m_RebindOperation;
        InputActionRef                                      m_RebindAction;
    }
}

#pragma warning restore 0414

// -------------------------------------------------------------
// MonoBehaviour
// -------------------------------------------------------------

namespace Scaffold.Input
{
    internal sealed partial class InputManager : MonoBehaviour, IInputManager
    {
        /// <summary>
        /// The service is registered before the settings check, so it can be found even without
        /// settings. Assets are disabled first so nothing is live until the first resolve enables
        /// the chosen maps. The initial scheme is only requested here; it is applied on the first
        /// LateUpdate.
        /// </summary>
        void Awake()
        {
            Services.Register<IInputManager>(this);
            
            // Without settings none of the hooks below are installed. OnDestroy still removes
            // handlers that were never added, which is a no-op for C# events.
            if (m_Settings == null)
                return;
                

            // Disable all actions by default
            foreach (var asset in m_Settings.ActionAssets)
                asset.Ref()?.Disable();
            
            // Check the initial input scheme
            if (m_Settings.ActionAssets.Any())
            {
                // Get the supported control schemes
                var inputSchemes = m_Settings.GetSupportedInputControlSchemes();

                // Get the control scheme for the device being used
                var inputScheme = InputControlScheme.FindControlSchemeForDevices(InputSystem.devices, inputSchemes, Gamepad.current);

                // If a scheme was found, switch to it
                if (inputScheme.HasValue)
                {
                    // FindControlSchemeForDevices matched the connected devices against the
                    // supported schemes, passing the current gamepad (if any) as a device the
                    // scheme must include. A scheme missing from the settings maps to
                    // Schemes.None, which equals the initial current scheme and changes nothing on
                    // resolve.
                    var scheme = ToControlScheme(inputScheme.Value);
                    // Forced, so AllowSchemeSwitching cannot veto the startup scheme.
                    SetScheme(scheme, true);
                }
            }

            // Register scheme action maps
            foreach (var actionMap in m_Settings.GetSchemeActionMaps())
                m_GlobalActionMaps.Add(actionMap);

            // Register 'switch scheme' actions callbacks
            foreach (var scheme in m_Settings.Schemes)
            {
                var info = m_Settings.GetSchemeInfo(scheme);

                // Schemes whose info has no switch action are skipped. The three handlers are
                // detached again in OnDestroy under the same check.
                if (info.m_InputAction.Action != null)
                {
                    info.m_InputAction.Action.started   += SchemeAction_Started;
                    info.m_InputAction.Action.performed += SchemeAction_Performed;
                    info.m_InputAction.Action.canceled  += SchemeAction_Canceled;
                }
            }
            
            // Get action maps from the 'global' layer(s) and add them to the global list
            // Get action maps from all other layers and add them to the non-global list
            foreach (var layer in m_Settings.Layers)
            {
                // Null entries in the settings layer list are skipped here.
                if (layer == null)
                    continue;
                    
                // A map listed in both a global and a non-global layer ends up in both sets.
                // Because SyncActionMaps enables every global map, such a map is then enabled
                // whatever the active layer is.
                if (layer.IsGlobal)
                    m_GlobalActionMaps.AddRange(layer.ActionMaps);
                else
                    m_NonGlobalActionMaps.AddRange(layer.ActionMaps);                
            }


            // Register Input callbacks
            InputSystem .onActionChange     += InputSystem_OnActionChange;
            InputSystem .onDeviceChange     += InputSystem_OnDeviceChange;
            InputSystem .onLayoutChange     += InputSystem_OnLayoutChange;
            InputSystem .onSettingsChange   += InputSystem_OnSettingsChange;
            InputUser   .onChange           += InputUser_OnChange;
            InputUser   .onUnpairedDeviceUsed += InputUser_OnUnpairedDeviceUsed;
            // Together with OnApplicationFocus, this handler marks the manager dirty when focus
            // returns. It is removed separately, after the settings block in OnDestroy.
            Application .focusChanged       += Application_FocusChanged;
        }

        /// <summary>
        /// Start runs after the Awake of objects loaded with the scene, so services registered
        /// there are visible to these lookups. Without a loading screen manager, IsActive depends
        /// on m_IsEnabled alone.
        /// </summary>
        void Start()
        {
            if (m_LoadingScreenManager.Ref != null)
            {
                m_LoadingScreenManager.Ref.Showing += LoadingScreenManager_Showing;
                m_LoadingScreenManager.Ref.Hiding  += LoadingScreenManager_Hiding;
            }

            RegisterConsoleCommands();
        }

        /// <summary>
        /// Undoes every subscription made in Awake and Start. The loading screen handlers are
        /// removed only if the reference is bound.
        /// </summary>
        void OnDestroy()
        {
            Services.Unregister<IInputManager>(this);

            InputSystem .onActionChange     -= InputSystem_OnActionChange;
            InputSystem .onDeviceChange     -= InputSystem_OnDeviceChange;
            InputSystem .onLayoutChange     -= InputSystem_OnLayoutChange;
            InputSystem .onSettingsChange   -= InputSystem_OnSettingsChange;
            InputUser   .onChange           -= InputUser_OnChange;
            InputUser   .onUnpairedDeviceUsed -= InputUser_OnUnpairedDeviceUsed;

            if (m_Settings != null)
            {
                foreach (var scheme in m_Settings.Schemes)
                {
                    var info = m_Settings.GetSchemeInfo(scheme);

                    if (info.m_InputAction.Action != null)
                    {
                        info.m_InputAction.Action.started   -= SchemeAction_Started;
                        info.m_InputAction.Action.performed -= SchemeAction_Performed;
                        info.m_InputAction.Action.canceled  -= SchemeAction_Canceled;
                    }
                }
            }
            Application .focusChanged       -= Application_FocusChanged;

            UnregisterConsoleCommands();

            if (m_LoadingScreenManager.HasRef == true)
            {
                m_LoadingScreenManager.Ref.Showing -= LoadingScreenManager_Showing;
                m_LoadingScreenManager.Ref.Hiding  -= LoadingScreenManager_Hiding;
            }
        }

        /// <summary>
        /// Regaining focus always turns back on a manager disabled through SetEnabled(false). It
        /// then resolves at once instead of waiting for LateUpdate, so maps and the cursor are
        /// restored in the same frame.
        /// </summary>
        void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus == true && m_IsEnabled == false)
            {
                m_IsEnabled = true;
                SetDirty();
                ResolveIsDirty();
            }
        }

        /// <summary>
        /// The regular place where deferred changes are applied, once per frame after every Update.
        /// SetEnabled and OnApplicationFocus also resolve immediately.
        /// </summary>
        void LateUpdate()
        {
            ResolveIsDirty();
        }

    }
}

// -------------------------------------------------------------
// IInputManager
// -------------------------------------------------------------

namespace Scaffold.Input
{
    internal sealed partial class InputManager : MonoBehaviour, IInputManager
    {
        /// <summary>
        /// False while the manager is disabled or the loading screen shows; SyncActionMaps disables
        /// every map when this is false.
        /// </summary>
        public bool IsActive            => m_IsEnabled && m_IsLoading == false;
        public bool IsEnabled           => m_IsEnabled;
        public string Configuration     { get => throw new NotImplementedException("Input manager configuration is not yet implemented."); set => throw new NotImplementedException("Input manager configuration is not yet implemented."); }
        /// <summary>
        /// Measured in Time.unscaledTime units, so it is unaffected by Time.timeScale.
        /// </summary>
        public float LastInputTime      => m_LastInputTime;

        /// <summary>
        /// Does nothing when the value is unchanged. Otherwise the new state takes effect before
        /// the call returns: maps are disabled or re-enabled, and the cursor is released or has its
        /// registered state reapplied.
        /// </summary>
        public void SetEnabled(bool isEnabled)
        {
            if (m_IsEnabled != isEnabled)
            {
                m_IsEnabled = isEnabled;
                SetDirty();
                ResolveIsDirty();
            }
        }
    }
}

#region Schemes

namespace Scaffold.Input
{
    internal sealed partial class InputManager : MonoBehaviour, IInputManager
    {
        public IEnumerable<Schemes> SupportedSchemes    => m_Settings.Schemes;
        /// <summary>
        /// The applied scheme. A scheme requested through SetScheme shows up here only after the
        /// next resolve.
        /// </summary>
        public Schemes Scheme                           => m_CurrentScheme;
        public bool AllowSchemeSwitching                { get => m_AllowSchemeSwitching; set => m_AllowSchemeSwitching = value; }
        public bool AutoSwitchSchemes                   { get => m_AutoSwitchScheme; set => m_AutoSwitchScheme = value; }

        /// <summary>
        /// Sets the current input scheme.
        /// </summary>
        /// <param name="scheme">The input scheme to set.</param>
        /// <param name="force">If <c>true</c>, the change will be forced. In this case, forced means to override the <see cref="AllowSchemeSwitching"/> setting and always apply the input scheme.</param>
        /// <returns>Returns <c>true</c> if the input scheme was switched (otherwise <c>false</c>).</returns>
        public bool SetScheme(Schemes scheme, bool force = false)
        {
            // Compares with the applied scheme, not the pending one. Two requests in one frame
            // both pass and the later one wins. Requesting the already applied scheme returns
            // false and leaves a different pending request in place.
            if (force == false && Scheme == scheme)
                return false;

            if (m_AllowSchemeSwitching == false && force == false)
            {
                Log.Warning($"Attempting to switch scheme from '{Scheme}' to '<b>{scheme}</b>', but switching is prevented.", context: this);
                return false;
            }

            // A true result means the request was accepted. The switch, the binding mask update
            // and SchemeChanged all happen on the next resolve.
            m_NextScheme = scheme;
            SetDirty();
            return true;
        }

        /// <summary>
        /// Raised from ResolveIsDirty after the binding masks of all assets have been updated for
        /// the new scheme.
        /// </summary>
        public event Action<Schemes> SchemeChanged;
    }
}

#endregion

#region Action Maps

namespace Scaffold.Input
{
    internal sealed partial class InputManager : MonoBehaviour, IInputManager
    {
        public IEnumerable<InputActionMap> GlobalActionMaps     => m_GlobalActionMaps;
        public IEnumerable<InputActionMap> NonGlobalActionMaps  => m_NonGlobalActionMaps;
        /// <summary>
        /// Builds a fresh concatenation on each enumeration, so a map held in both sets appears
        /// twice.
        /// </summary>
        public IEnumerable<InputActionMap> AllActionMaps        => m_GlobalActionMaps.Concat(m_NonGlobalActionMaps);
        public IEnumerable<InputActionMap> ActiveActionMaps     => m_EnabledActionMaps;
        public IEnumerable<InputActionMap> BlockedActionMaps    => m_BlockedActionMaps;

        /// <summary>
        /// Raised on every resolve, whether or not the set of enabled maps actually changed.
        /// </summary>
        public event Action ActiveActionMapsChanged;

        /// <summary>
        /// Registers an action map to be blocked by the supplied <paramref name="owner"/>.
        /// This is a stackable operation, sibling action maps may also involve the registration by its owner.
        /// </summary>
        /// <param name="owner">The owner object that wants their action map to be blocked.</param>
        /// <param name="actionMap">The action map to register for blocking.</param>
        public void RegisterActionMapBlock(Object owner, InputActionMap actionMap)
        {
            if (owner == null)
            {
                Log.Error("Owner is null", context: this);
                return;
            }

            if (actionMap == null)
            {
                Log.Error($"Registering null action map block: owner={ToName(owner, bold: true)}", context: this, owner);
                return;
            }

            // Only the exact owner and map pair is rejected; other owners may block the same map.
            if (m_ActionMapBlocks.Any(b => (b.m_ActionMap.ActionMap == actionMap) && (b.m_Owner == owner)))
            {
                Log.Error($"Registering action map block that was already registered: owner={ToName(owner)} | map={ToName(actionMap, bold: true)}", context: this, context2: owner);
                return;
            }

            // The block takes effect at the next resolve and only filters maps of the active
            // layer. Global maps stay enabled even when blocked.
            var registration = new ActionMapBlockRegistration { m_ActionMap = new InputActionMapRef(actionMap), m_Owner = owner };
            m_ActionMapBlocks.Add(registration);
            SetDirty();
        }

        /// <summary>
        /// Unregisters an action map that was registered with <see cref="RegisterActionMapBlock(Object, InputActionMap)"/>.
        /// </summary>
        /// <param name="owner">The owner object that was supplied when registering.</param>
        /// <param name="actionMap">The action map to unregister.</param>
        public void UnregisterActionMapBlock(Object owner, InputActionMap actionMap)
        {
            if (owner == null)
            {
                Log.Error("Owner is null", context: this);
                return;
            }

            if (actionMap == null)
            {
                Log.Error($"Unregistering null action map block: owner={ToName(owner, bold: true)}", context: this, owner);
                return;
            }

            // Matched against the stored entries by value, so it needs the same owner and map that
            // were registered; only the first match is removed.
            var registration = new ActionMapBlockRegistration { m_ActionMap = new InputActionMapRef(actionMap), m_Owner = owner };
            if (m_ActionMapBlocks.Remove(registration) == false)
            {
                Log.Error($"Unregistering action map block that wasn't registered: owner={ToName(owner)} | map={ToName(actionMap, bold: true)}", context: this, owner);
                return;
            }

            SetDirty();
        }

        /// <summary>
        /// Unregisters all action map registered by an owner.
        /// </summary>
        public void UnregisterAllActionMapBlocks(UnityEngine.Object owner)
        {
            if (owner == null)
            {
                Log.Error("Owner is null", context: this);
                return;
            }

            // Unlike the single unregister call, finding nothing here is not an error and leaves
            // the manager clean.
            var changed = m_ActionMapBlocks.RemoveAll(r => r.m_Owner == owner);
            if (changed > 0)
               SetDirty();
        }

        public IEnumerable<Object> GetActionMapBlockOwners(InputActionMap actionMap)
        {
            // Distinct, so an owner that registered the same map more than once is listed only
            // once.
            return m_ActionMapBlocks.Where(r => r.m_ActionMap.ActionMap == actionMap).Select(r => r.m_Owner).Distinct();
        }

        public IEnumerable<InputActionMap> GetActionMapBlocks(Object owner)
        {
            // Distinct, so each blocked map is listed once for the owner.
            return m_ActionMapBlocks.Where(r => r.m_Owner == owner).Select(r => r.m_ActionMap.ActionMap).Distinct();
        }
    }
}

#endregion

#region Layers

namespace Scaffold.Input
{
    internal sealed partial class InputManager : MonoBehaviour, IInputManager
    {
        public InputActionLayer Layer => m_Layer;

        /// <summary>
        /// Registers a layer.
        /// </summary>
        /// <param name="owner">The owner object of the layer.</param>
        /// <param name="layer">The layer to register.</param>
        public void RegisterLayer(UnityEngine.Object owner, InputActionLayer layer)
        {
            if (owner == null)
            {
                Log.Error("Owner is null", context: this);
                return;
            }

            if (layer == null)
            {
                Log.Error("Registering null layer: owner=" + ToName(owner, bold: true), context: this, owner);
                return;
            }

            // Follows the same pair rule as action map blocks. Several owners may register one
            // layer, and it stays a candidate until each of them unregisters.
            if (m_LayerRegistry.Any(b => (b.m_Layer == layer) && (b.m_Owner == owner)))
            {
                Log.Error("Registering layer that was already registered: owner=" + ToName(owner) + " | map=" + ToName(layer, bold: true), context: this, owner);
                return;
            }

            var registration = new LayerRegistration { m_Layer = layer, m_Owner = owner };
            m_LayerRegistry.Add(registration);
            SetDirty();
        }

        /// <summary>
        /// Unregisters a layer that was registered using <see cref="RegisterLayer(Object, InputActionLayer)"/>.
        /// </summary>
        /// <param name="owner">The owner object of the layer.</param>
        /// <param name="layer">The layer to unregister.</param>
        public void UnregisterLayer(UnityEngine.Object owner, InputActionLayer layer)
        {
            if (owner == null)
            {
                Log.Error("Owner is null", context: this);
                return;
            }

            if (layer == null)
            {
                Log.Error("Unregistering null layer: owner=" + ToName(owner, bold: true), context: this, owner);
                return;
            }

            var registration = new LayerRegistration { m_Layer = layer, m_Owner = owner };
            // Matched by value on layer and owner. An unknown pair is logged and does not mark the
            // manager dirty.
            if (m_LayerRegistry.Remove(registration) == false)
            {
                Log.Error("Unregistering layer that wasn't registered: owner=" + ToName(owner) + " | map=" + ToName(layer, bold: true), context: this, owner);
                return;
            }

            SetDirty();
        }

        /// <summary>
        /// Raised from ResolveIsDirty only when SyncLayer returns a different layer than before.
        /// </summary>
        public event Action<InputActionLayer> LayerChanged;
    }
}

#endregion

#region Mouse

namespace Scaffold.Input
{
    internal sealed partial class InputManager : MonoBehaviour, IInputManager
    {
        public bool IsMouseVisible => m_IsMouseVisible;

        /// <summary>
        /// A null layer makes the request apply in every layer; otherwise it counts only while that
        /// layer is active. The owner's name is captured now so a destroyed owner can still be
        /// named in the log later.
        /// </summary>
        public void RegisterMouseVisibility(Object owner, IInputManager.MouseStates state, InputActionLayer layer)
        {
            if (owner == null)
            {
                Log.Error($"Registering mouse visibility without an owner: {state}", context: this, owner);
                return;
            }

            // Allows one registration per owner, whatever the layer; to change its state an owner
            // must unregister first.
            if (m_MouseVisibilityRegistry.Any(r => r.m_Owner == owner))
            {
                Log.Error($"Mouse visibility already registered by owner: owner={ToName(owner, bold: true)} | state={state}", context: this, owner);
                return;
            }

            var registration = new MouseVisibilityRegistration
            {
                m_Owner     = owner,
                m_OwnerName = owner.ToString(),
                m_State     = state,
                m_Layer     = layer
            };
            m_MouseVisibilityRegistry.Add(registration);
            SetDirty();
        }

        public void RegisterMouseVisibility(Object owner, bool visibility, InputActionLayer layer)
        {
            // true maps to Normal, and false both hides and locks the cursor.
            var state = visibility == true ? IInputManager.MouseStates.Normal : IInputManager.MouseStates.Hidden | IInputManager.MouseStates.Locked;
            RegisterMouseVisibility(owner, state, layer);
        }

        public void UnregisterMouseVisibility(Object owner)
        {
            if (owner == null)
            {
                Log.Error("Unregistering mouse visibility without an owner", context: this, owner);
                return;
            }

            // A missing registration is logged, and the manager is not marked dirty in that case.
            var changed = m_MouseVisibilityRegistry.RemoveAll(r => r.m_Owner == owner);
            if (changed == 0)
            {
                Log.Error("Unregistering mouse visibility that wasn't registered: owner=" + ToName(owner, bold: true), context: this, owner);
            }

            if (changed > 0)
                SetDirty();
        }
    }
}

namespace Scaffold.Input
{
    internal sealed partial class InputManager : MonoBehaviour, IInputManager
    {
        /// <summary>
        /// Higher priority wins: the list is sorted ascending and SyncMouseCursor shows the last
        /// entry. For example, priorities 0, 5 and 2 are stored as 0, 2, 5, and the cursor with
        /// priority 5 is used.
        /// </summary>
        public void RegisterMouseCursor(Object owner, int priority, Texture2D sprite, HotSpot hotSpot)
        {
            if (owner == null)
            {
                Log.Error("Registering mouse cursor without an owner", context: this, owner);
                return;
            }

            if (m_MouseCursorRegistry.Any(r => r.m_Owner == owner))
            {
                Log.Error($"Mouse cursor already registered by owner: owner={ToName(owner, bold: true)}", context: this, owner);
                return;
            }

            var registration = new MouseCursorRegistration
            {
                m_Owner     = owner,
                m_OwnerName = owner.ToString(),
                m_Texture   = sprite,
                m_HotSpot   = hotSpot,
                m_Priority  = priority
            };
            m_MouseCursorRegistry.Add(registration);
            // List.Sort is not stable, so for equal priorities the registration order does not
            // decide which cursor ends up last.
            m_MouseCursorRegistry.Sort((x, y) => x.m_Priority.CompareTo(y.m_Priority));
            SetDirty();
        }

        public void UnregisterMouseCursor(Object owner)
        {
            if (owner == null)
            {
                Log.Error("Unregistering mouse cursor without an owner", context: this);
                return;
            }

            var changed = m_MouseCursorRegistry.RemoveAll(r => r.m_Owner == owner);
            if (changed == 0)
            {
                Log.Error("Unregistering mouse cursor that wasn't registered: owner=" + ToName(owner, bold: true), context: this, owner);
            }

            if (changed > 0)
                SetDirty();
        }
    }
}

#endregion

// -------------------------------------------------------------
// Implementation
// -------------------------------------------------------------

namespace Scaffold.Input
{
    internal sealed partial class InputManager : MonoBehaviour, IInputManager
    {
        IEnumerable<InputActionAsset> ActionAssets => m_Settings.ActionAssets.Where(asset => asset != null);

        /// <summary>
        /// Only raises the flag; the actual work happens in ResolveIsDirty, normally from
        /// LateUpdate.
        /// </summary>
        void SetDirty()
        {
            m_IsDirty = true;
        }

        /// <summary>
        /// Runs in a fixed order. The scheme comes first because SyncMouseVisibility reads it. The
        /// layer comes next because SyncActionMaps and SyncMouseVisibility use m_Layer. Maps, mouse
        /// visibility and the cursor follow, and the flag is cleared last.
        /// </summary>
        void ResolveIsDirty()
        {
            if (m_IsDirty == true)
            {
                if (m_NextScheme != m_CurrentScheme)
                {
                    m_CurrentScheme = m_NextScheme;

                    // Update the binding mask for all actions
                    var schemeInfo      = m_Settings.GetSchemeInfo(m_CurrentScheme);
                    // MaskByGroup builds a mask that keeps only bindings tagged with the new
                    // scheme's binding group. It is set on every asset in the settings.
                    var bindingGroup    = schemeInfo.m_InputScheme.Scheme.bindingGroup;
                    foreach (var asset in m_Settings.ActionAssets)
                        asset.bindingMask = InputBinding.MaskByGroup(bindingGroup);

                    SchemeChanged?.Invoke (m_CurrentScheme);
                }

                var newLayer = SyncLayer();
                if (m_Layer != newLayer)
                {
                    m_Layer = newLayer;
                    LayerChanged?.Invoke (m_Layer);
                }

                SyncActionMaps(m_Layer);
                SyncMouseVisibility();
                SyncMouseCursor();
                
                m_IsDirty = false;
            }
        }

        /// <summary>
        /// The active layer is the registered layer with the highest index in the settings,
        /// whatever order the registrations came in. For example, registrations for layers at
        /// indices 0, 3 and 1 give layer 3. With no registrations the index stays at -1 and the
        /// result is whatever GetLayerByIndex returns for -1. Without settings there is no layer.
        /// </summary>
        InputActionLayer SyncLayer()
        {
            if (m_Settings == null)
                return null;

            var maxLayerIndex = -1;
            foreach (var registration in m_LayerRegistry)
            {
                var layerIndex  = m_Settings.GetLayerIndex(registration.m_Layer);
                maxLayerIndex   = Mathf.Max(maxLayerIndex, layerIndex);
            }
            return m_Settings.GetLayerByIndex(maxLayerIndex);
        }

        /// <summary>
        /// Rebuilds the enabled and blocked sets from scratch, then enables or disables every known
        /// map to match. Example: with global map G, active layer maps A and B, and B blocked, G
        /// and A are enabled and B is disabled; while inactive, all three are disabled. Maps
        /// outside the global and non-global sets are never touched.
        /// </summary>
        void SyncActionMaps(InputActionLayer layer)
        {
            m_EnabledActionMaps.Clear();
            m_BlockedActionMaps.Clear();

            foreach (var registration in m_ActionMapBlocks)
            {
                m_BlockedActionMaps.Add(registration.m_ActionMap);
            }

            // When disabled or loading, the enabled set stays empty, so the loop below disables
            // everything.
            if (IsActive == true)
            {
                m_EnabledActionMaps.AddRange(m_GlobalActionMaps);
                if (layer != null)
                {
                    foreach (var map in layer.ActionMaps)
                    {
                        if (m_BlockedActionMaps.Contains(map) == false)
                            m_EnabledActionMaps.Add(map);
                    }
                }
            }

            // Enable and Disable are called on every map, including maps already in the target
            // state.
            foreach (var map in AllActionMaps)
            {
                if (m_EnabledActionMaps.Contains(map) == true)
                    map.Enable();
                else
                    map.Disable();
            }
            ActiveActionMapsChanged?.Invoke();
        }

        /// <summary>
        /// Counts only the registrations that apply now, those with no layer or with the active
        /// layer, and derives visibility and lock mode from them. It checks IsEnabled rather than
        /// IsActive, so it still runs while loading.
        /// </summary>
        void SyncMouseVisibility()
        {
            if (IsEnabled == true)
            {
                var numVisibles         = 0;
                var numHiddens          = 0;
                var numConfines         = 0;
                var numLocks            = 0;
                var numInvalids         = 0;
                foreach (var registration in m_MouseVisibilityRegistry)
                {
                    // Registration owner doesn't exist anymore - log error and remove later
                    if (registration.m_Owner == null)
                    {
                        // A destroyed Unity owner compares equal to null. Such an entry is skipped
                        // now and purged after the loop, because the list cannot change while it
                        // is being enumerated.
                        Log.Error($"Mouse visibility registration owner was destroyed: '<b>{registration.m_OwnerName}</b>'", context: this);
                        numInvalids++;
                        continue;
                    }

                    if (registration.m_Layer == null || registration.m_Layer == m_Layer)
                    {
                        // A state containing Hidden counts as hidden and any other state as
                        // visible. Locked and Confined are tallied separately, so Hidden|Locked
                        // adds to both the hidden and the lock counts.
                        if (registration.m_State.HasFlag(IInputManager.MouseStates.Hidden) == true)
                            numHiddens++;
                        else
                            numVisibles++;

                        if (registration.m_State.HasFlag(IInputManager.MouseStates.Locked) == true)
                            numLocks++;
                        if (registration.m_State.HasFlag(IInputManager.MouseStates.Confined) == true)
                            numConfines++;
                    }
                }

                if (numInvalids > 0)
                    m_MouseVisibilityRegistry.RemoveAll(r => r.m_Owner == null);

                // Mouse schemes default to visible: the cursor hides only if some registration
                // hides it and none asks for it. Other schemes default to hidden and show the
                // cursor only on request. Example: with no registrations the cursor is visible
                // under Mouse and hidden under Gamepad; with one Hidden and one Normal entry it is
                // visible under both.
                switch (Scheme)
                {
                    case Schemes.KeyboardAndMouse:
                    case Schemes.Mouse:
                        m_IsMouseVisible = (numVisibles > 0 || numHiddens == 0);
                        break;

                    default:
                        m_IsMouseVisible = (numVisibles > 0);
                        break;
                }

                Cursor.visible = m_IsMouseVisible;
                // Confined outranks Locked: one Confined registration wins over any number of
                // Locked ones.
                if (numConfines > 0)
                    Cursor.lockState = CursorLockMode.Confined;
                else if (numLocks > 0)
                    Cursor.lockState = CursorLockMode.Locked;
                else
                    Cursor.lockState = CursorLockMode.None;
            }
            else
            {
                // A disabled manager frees and shows the cursor. m_IsMouseVisible keeps its last
                // computed value.
                Cursor.visible   = true;
                Cursor.lockState = CursorLockMode.None;
            }
        }
        
        /// <summary>
        /// Runs on every resolve. It reapplies the highest-priority cursor, or restores the system
        /// default cursor when none is registered.
        /// </summary>
        void SyncMouseCursor()
        {
            if (m_MouseCursorRegistry.Any())
            {
                var registration = m_MouseCursorRegistry.Last();
                Cursor.SetCursor(registration.m_Texture, registration.m_HotSpot, CursorMode.Auto);
            }
            else
            {
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            }
        }

        /// <summary>
        /// Marks the manager dirty when focus returns, so cursor visibility and lock state are
        /// applied again on the next LateUpdate.
        /// </summary>
        void Application_FocusChanged(bool isFocused)
        {
            if (isFocused == true)
                SetDirty();
        }

        void InputUser_OnChange(InputUser user, InputUserChange change, InputDevice device)
        {
        }

        void InputUser_OnUnpairedDeviceUsed(InputControl control, UnityEngine.InputSystem.LowLevel.InputEventPtr eventPtr)
        {
        }

        void InputSystem_OnActionChange(object obj, InputActionChange change)
        {
            // Any InputActionChange value updates the timestamp, including the enable and disable
            // changes made by SyncActionMaps.
            m_LastInputTime = Time.unscaledTime;
        }

        void InputSystem_OnDeviceChange(InputDevice device, InputDeviceChange change)
        {
        }

        void InputSystem_OnLayoutChange(string name, InputControlLayoutChange change)
        {
        }

        void InputSystem_OnSettingsChange()
        {
        }

        void SchemeAction_Started(InputAction.CallbackContext context)
        {
        }

        /// <summary>
        /// Turns a performed scheme action into a non-forced request, so AllowSchemeSwitching can
        /// still veto it; when it does, a warning is logged for each such action. Actions the
        /// settings cannot map to a scheme are ignored.
        /// </summary>
        void SchemeAction_Performed(InputAction.CallbackContext context)
        {
            if (m_AutoSwitchScheme == false)
                return;

            if (m_Settings.TryGetSchemeByAction(context.action, out var scheme) == true)
            {
                SetScheme(scheme);
            }
        }

        void SchemeAction_Canceled(InputAction.CallbackContext context)
        {

        }

        /// <summary>
        /// Loading makes IsActive false, so the next resolve disables all action maps; Hiding
        /// reverses this.
        /// </summary>
        void LoadingScreenManager_Showing()
        {
            m_IsLoading = true;
            SetDirty();
        }

        void LoadingScreenManager_Hiding()
        {
            m_IsLoading = false;
            SetDirty();
        }



        /// <summary>
        /// Stored by value. Remove finds entries through the struct's default field-by-field
        /// equality.
        /// </summary>
        [Serializable]
        struct LayerRegistration
        {
            public InputActionLayer     m_Layer;
            public Object               m_Owner;
        }

        /// <summary>
        /// Compared by value like LayerRegistration; SyncActionMaps adds m_ActionMap to the blocked
        /// set.
        /// </summary>
        [Serializable]
        struct ActionMapBlockRegistration
        {
            public InputActionMapRef    m_ActionMap;
            public Object               m_Owner;
        }

        /// <summary>
        /// m_OwnerName is kept because the owner may be destroyed before SyncMouseVisibility purges
        /// the entry.
        /// </summary>
        [Serializable]
        struct MouseVisibilityRegistration
        {
            public Object                       m_Owner;
            public string                       m_OwnerName;
            public IInputManager.MouseStates    m_State;
            public InputActionLayer             m_Layer;
        }

        /// <summary>
        /// m_Priority orders the registry; the entry with the highest value supplies the cursor
        /// texture and hot spot.
        /// </summary>
        [Serializable]
        struct MouseCursorRegistration
        {
            public Object       m_Owner;
            public string       m_OwnerName;
            public Texture2D    m_Texture;
            public HotSpot      m_HotSpot;
            public int          m_Priority;
        }

        /// <summary>
        /// Formats an object name for log messages, quoted and optionally wrapped in rich-text bold
        /// tags; null gives &lt;null&gt;.
        /// </summary>
        static string ToName(Object obj, bool bold = false)
        {
            if (obj == null)
                return $"<null>";
            return bold ? $"'<b>{obj.name}</b>'" : $"'{obj.name}'";
        }

        static string ToName(InputActionMap map, bool bold = false)
        {
            if (map == null)
                return $"<null>";
            return bold ? $"'<b>{map.name}</b>'" : $"'{map.name}'";
        }

        static string ToName(string separator, IEnumerable<InputActionMap> maps, bool bold = false)
        {
            if (maps == null)
                return $"<none>";
            return string.Join(separator, maps.Select(m => ToName(m, bold)));
        }
        
        InputControlScheme ToInputControlScheme(Schemes scheme)
        {
            return m_Settings.GetSchemeInfo(scheme).m_InputScheme;
        }

        /// <summary>
        /// Searches the configured schemes in order; the first one whose Input System scheme equals
        /// the argument wins, and no match gives Schemes.None.
        /// </summary>
        Schemes ToControlScheme(InputControlScheme inputControlScheme)
        {
            foreach (var scheme in m_Settings.Schemes)
            {
                var schemeInfo = m_Settings.GetSchemeInfo(scheme);
                if (schemeInfo.m_InputScheme.Scheme == inputControlScheme)
                    return scheme;
            }
            return Schemes.None;
        }
    }
    
    // -------------------------------------------------------------
    // Rebind
    // -------------------------------------------------------------

    internal sealed partial class InputManager : MonoBehaviour, IInputManager
    {
        public event Action<InputActionRef> RebindStarted;
        public event Action<InputActionRef> RebindComplete;
        public event Action<InputActionRef> RebindCancelled;

        /// <summary>
        /// True only while an operation exists and has started; the complete and cancel handlers
        /// clear it back to false.
        /// </summary>
        public bool IsRebinding => m_RebindOperation?.started ?? false;

        /// <summary>
        /// Recomputed on each read from m_CurrentScheme, so it follows a scheme switch only after
        /// ResolveIsDirty has run.
        /// </summary>
        InputBinding BindingMask
        {
            get
            {
                var schemeInfo = m_Settings.GetSchemeInfo(m_CurrentScheme);
                var inputScheme = schemeInfo.m_InputScheme;
                return InputBinding.MaskByGroup(inputScheme.Scheme.bindingGroup);
            }
        }

        /// <summary>
        /// Returns null when the action has no binding in the current scheme's group. A plain
        /// binding yields one part. When the matched binding is a composite part, the walk goes on
        /// through the following composite parts and adds all of them, or only those whose name
        /// matches partId ignoring case. Example: parts up, down, left and right with partId "left"
        /// give one part.
        /// </summary>
        public BindingInfo GetBindingInfo(InputActionRef inputAction, string partId = null)
        {
            // The specific binding for the current scheme
            // When the control scheme changes, this mask is updated to reflect it
            var bindingMask = BindingMask;

            // Get the index of the specific binding for the action and the control scheme
            var bindingIndex = inputAction.Action.GetBindingIndex(bindingMask);
            if (bindingIndex < 0)
                return null;

            // Create a binding data object
            var info = new BindingInfo(bindingIndex);

            // Extract information about the binding and its interactions
            var hasHoldInteraction = false;
            var interactions = inputAction.Action.interactions;
            // Only the action's own interactions string is searched for a Hold interaction, and
            // the result is applied to every part added.
            if (string.IsNullOrWhiteSpace(interactions) == false)
                hasHoldInteraction = interactions.Contains("Hold(");

            var binding = inputAction.Action.bindings[bindingIndex];
            if (binding.isPartOfComposite == false)
            {
                var displayString = inputAction.Action.GetBindingDisplayString(bindingIndex, out var device, out var controlPath);
                info.AddPart(device, controlPath, displayString, hasHoldInteraction);
            }
            else
            {
                while (true)
                {
                    var displayString = inputAction.Action.GetBindingDisplayString(bindingIndex, out var device, out var controlPath);
                    if (string.IsNullOrEmpty(partId) == false)
                    {
                        if (string.Compare(inputAction.Action.bindings[bindingIndex].name, partId, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            info.AddPart(device, controlPath, displayString, hasHoldInteraction);
                        }
                    }
                    else
                    {
                        info.AddPart(device, controlPath, displayString, hasHoldInteraction);
                    }
                    bindingIndex++;
                    
                    // ElementAtOrDefault returns a default binding past the end, and its
                    // isPartOfComposite is false, so the loop also stops after the last binding.
                    binding = inputAction.Action.bindings.ElementAtOrDefault(bindingIndex);
                    if (binding.isPartOfComposite == false)
                        break;
                }
            }
            return info;
        }

        /// <summary>
        /// Case-insensitive, by lower-casing both sides. A blank name gives -1 without searching.
        /// </summary>
        public int GetBindingPartIndex(InputActionRef inputAction, string partName)
        {
            if (string.IsNullOrWhiteSpace(partName))
                return -1;

            partName = partName.ToLower();
            return inputAction.Action.bindings.IndexOf(b => b.name.ToLower() == partName);
        }

        /// <summary>
        /// With a negative part index, the binding is found through the current scheme's mask;
        /// otherwise the index is used as given. All assets are disabled while the rebind runs, and
        /// the complete or cancel handler marks the manager dirty so the next resolve re-enables
        /// the chosen maps.
        /// </summary>
        public bool PerformRebind(InputActionRef inputAction, int bindingPartIndex = -1)
        {
            var schemeInfo  = m_Settings.GetSchemeInfo(m_CurrentScheme);
            var bindingGroup= schemeInfo.m_InputScheme.Scheme.bindingGroup;
            var bindingMask = BindingMask;
            var bindingIndex= bindingPartIndex < 0 ? inputAction.Action.GetBindingIndex(bindingMask) : bindingPartIndex;

            // Disable all actions to get them out of the way during the rebind
            foreach (var asset in m_Settings.ActionAssets)
                asset.Ref()?.Disable();

            // Escape cancel...
            var cancelPath = Scheme == Schemes.Gamepad ? "<Gamepad>/start" : "<Keyboard>/escape";
            
            // Start the operation
            m_RebindAction = inputAction;
            // Escape, Start and Select can never become the new binding; Start on a gamepad
            // scheme, or Escape otherwise, cancels the rebind instead. After a match the operation
            // waits 0.1 s for a better one, and it gives up after 15 s. The binding group and mask
            // tie the new binding to the current scheme.
            m_RebindOperation = inputAction.Action.PerformInteractiveRebinding(bindingIndex)
                .WithControlsExcluding("<Keyboard>/escape")
                .WithControlsExcluding("<Gamepad>/start")
                .WithControlsExcluding("<Gamepad>/select")
                .OnMatchWaitForAnother(0.1f)
                .WithCancelingThrough(cancelPath)
                .WithTimeout(15)
                .WithBindingGroup(bindingGroup)
                .WithBindingMask(bindingMask)
                .OnCancel(RebindOperation_OnCancel)
                .OnComplete(RebindOperation_OnComplete);
            m_RebindOperation.Start();

            // Notify if the user is waiting for input
            if (m_RebindOperation.started == true)
            {
                // When the operation did not start, the method returns false without raising
                // RebindStarted.
                RebindStarted?.Invoke(m_RebindAction);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always returns true, even when no rebind is running. Cancelling a live operation goes
        /// through the OnCancel handler registered in PerformRebind. The fields are also cleared
        /// here so no operation is left behind either way.
        /// </summary>
        public bool CancelRebind()
        {
            m_RebindOperation?.Cancel();
            m_RebindOperation = null;
            m_RebindAction = default;
            return true;
        }

        /// <summary>
        /// The action is copied before the fields are reset so the event still receives it.
        /// SetDirty brings back, on the next resolve, the action maps that PerformRebind disabled.
        /// </summary>
        void RebindOperation_OnCancel(UnityEngine.InputSystem.InputActionRebindingExtensions.RebindingOperation operation)
        {
            var rebindAction    = m_RebindAction;

            m_RebindOperation?.Dispose();
            m_RebindOperation   = null;
            m_RebindAction      = default;


            RebindCancelled?.Invoke(rebindAction);
            SetDirty();
        }

        /// <summary>
        /// Performs the same reset as the cancel path, then raises RebindComplete with the saved
        /// action and marks the manager dirty to restore the maps.
        /// </summary>
        void RebindOperation_OnComplete(InputActionRebindingExtensions.RebindingOperation operation)
        {
            var rebindAction    = m_RebindAction;

            m_RebindOperation?.Dispose();
            m_RebindOperation   = null;
            m_RebindAction      = default;

            
            RebindComplete?.Invoke(rebindAction);
            SetDirty();
        }
    }

    // -------------------------------------------------------------
    // Console
    // -------------------------------------------------------------

    internal sealed partial class InputManager : MonoBehaviour, IInputManager
    {
        void RegisterConsoleCommands()
        {
            // Registers the "input" command with this instance as owner when a console manager is
            // available; without one nothing happens.
            Services.Get<IConsoleManager>(false)?.RegisterCommand(this, InputCommand.CommandId, InputCommand.Execute, InputCommand.HelpDescription, InputCommand.HelpUsage);
        }

        void UnregisterConsoleCommands()
        {
            // Removes every command registered with this instance as owner.
            Services.Get<IConsoleManager>(false)?.UnregisterAllCommands(owner: this);
        }

        internal static class InputCommand
        {
            public static string CommandId => "input";
            public static string HelpDescription => "Show the status of the Input Manager.";
            /// <summary>
            /// One usage line per subcommand handled in Execute.
            /// </summary>
            public static string HelpUsage => UsageFormatter.Usage(
                UsageFormatter.Line(CommandId, "status", "Show the status of the Input Manager."),
                UsageFormatter.Line(CommandId, "assets", "List input system assets."),
                UsageFormatter.Line(CommandId, "schemes", "List input schemes."),
                UsageFormatter.Line(CommandId, "layers", "List input layers."),
                UsageFormatter.Line(CommandId, "actionmaps", "List input action maps."),
                UsageFormatter.Line(CommandId, "mouse", "Show mouse visibility status."));
            
            /// <summary>
            /// Looks up the manager through the service registry rather than using a captured
            /// instance. The when guard applies to the whole or-pattern, so any of the five listing
            /// subcommands reports missing settings. "mouse" reads only the registry and is not
            /// guarded. An unknown or missing subcommand prints usage and counts as success.
            /// </summary>
            public static bool Execute(IConsoleManager console, Command command)
            {
                var inputManager = Services.Get<IInputManager>(false) as InputManager;
                if (inputManager == null)
                {
                    console?.Error("No input manager");
                    return false;
                }

                switch (command.GetParameter(0))
                {
                    case "status" or "assets" or "schemes" or "layers" or "actionmaps" when inputManager.m_Settings == null:
                        console.Error("No input manager settings");
                        return false;
                    case "status":      return ExecuteStatus(console, command, inputManager);
                    case "assets":      return ExecuteAssets(console, command, inputManager);
                    case "schemes":     return ExecuteSchemes(console, command, inputManager);
                    case "layers":      return ExecuteLayers(console, command, inputManager);
                    case "actionmaps":  return ExecuteActionMaps(console, command, inputManager);
                    case "mouse":       return ExecuteMouse(console, command, inputManager);
                    default:            return ShowUsage(console, isError: false);
                }
            }

            /// <summary>
            /// Returns false for errors, so callers can return its result directly.
            /// </summary>
            static bool ShowUsage(IConsoleManager console, bool isError)
            {
                console.Print(HelpUsage);
                return !isError;
            }

            /// <summary>
            /// Requires the subcommand alone. Each listing is called with the same command, so
            /// their own one-parameter checks pass; their results are ignored and status always
            /// reports success.
            /// </summary>
            static bool ExecuteStatus(IConsoleManager console, Command command, InputManager inputManager)
            {
                if (command.NumParameters != 1)
                {
                    console.Error("Invalid parameters");
                    return ShowUsage(console, isError: true);
                }

                // Assets
                ExecuteAssets(console, command, inputManager);
                ExecuteSchemes(console, command, inputManager);
                ExecuteLayers(console, command, inputManager);
                ExecuteActionMaps(console, command, inputManager);
                ExecuteMouse(console, command, inputManager);
                return true;
            }

            /// <summary>
            /// Lists every asset from the settings, green when enabled and red when disabled.
            /// </summary>
            static bool ExecuteAssets(IConsoleManager console, Command command, InputManager inputManager)
            {
                var formatter   = console.Formatter;
                var sb          = new System.Text.StringBuilder();

                if (command.NumParameters != 1)
                {
                    console.Error("Invalid parameters");
                    return ShowUsage(console, isError: true);
                }

                sb.Append("Input Assets: ");
                sb.Append(formatter.White($"{inputManager.m_Settings.ActionAssets.Count()}"));
                sb.AppendLine();

                foreach (var asset in inputManager.m_Settings.ActionAssets)
                {
                    sb.Append("- ");
                    sb.Append(asset.enabled == true ? formatter.Green(asset.name) : formatter.Red(asset.name));
                    sb.AppendLine();
                }

                console.Print(sb.ToString());
                return true;
            }

            /// <summary>
            /// Highlights the applied scheme, not one that is still pending.
            /// </summary>
            static bool ExecuteSchemes(IConsoleManager console, Command command, InputManager inputManager)
            {
                var formatter   = console.Formatter;
                var sb          = new System.Text.StringBuilder();

                if (command.NumParameters != 1)
                {
                    console.Error("Invalid parameters");
                    return ShowUsage(console, isError: true);
                }

                sb.Append("Input Schemes: ");
                sb.Append(formatter.White($"{inputManager.m_Settings.Schemes.Count()}"));
                sb.AppendLine();

                foreach (var scheme in inputManager.m_Settings.Schemes)
                {
                    sb.Append("- ");
                    sb.Append(scheme == inputManager.m_CurrentScheme ? formatter.Green($"{scheme}") : $"{scheme}");
                    sb.AppendLine();
                }

                console.Print(sb.ToString());
                return true;
            }

            /// <summary>
            /// Shows null layers in red and the active layer in green.
            /// </summary>
            static bool ExecuteLayers(IConsoleManager console, Command command, InputManager inputManager)
            {
                var formatter   = console.Formatter;
                var sb          = new System.Text.StringBuilder();

                if (command.NumParameters != 1)
                {
                    console.Error("Invalid parameters");
                    return ShowUsage(console, isError: true);
                }

                sb.Append("Input Layers: ");
                sb.Append(formatter.White($"{inputManager.m_Settings.Layers.Count()}"));
                sb.AppendLine();

                foreach (var layer in inputManager.m_Settings.Layers)
                {
                    sb.Append("- ");
                    if (layer == null)
                        sb.Append(formatter.Red("<null>"));
                    else if (inputManager.m_Layer == layer)
                        sb.Append(formatter.Green(layer.name));
                    else
                        sb.Append(layer.name);
                    sb.AppendLine();
                }

                console.Print(sb.ToString());
                return true;
            }

            static bool ExecuteActionMaps(IConsoleManager console, Command command, InputManager inputManager)
            {
                var formatter   = console.Formatter;
                var sb          = new System.Text.StringBuilder();

                if (command.NumParameters != 1)
                {
                    console.Error("Invalid parameters");
                    return ShowUsage(console, isError: true);
                }

                sb.Append("Action Maps: ");
                // The count covers distinct maps, while the list below prints every entry, repeats
                // included.
                sb.Append(formatter.White($"{inputManager.m_Settings.ActionMaps.Distinct().Count()}"));
                sb.AppendLine();

                foreach (var actionMap in inputManager.m_Settings.ActionMaps)
                {
                    var name = actionMap.name;
                    var enabled = actionMap.enabled;
                    
                    sb.Append("- ");
                    sb.Append(enabled == false ? formatter.Red(name) : formatter.Green(name));
                    sb.AppendLine();
                }

                console.Print(sb.ToString());
                return true;
            }

            /// <summary>
            /// The header is built before the parameter check, but on invalid parameters only the
            /// usage is printed. An owner whose state is anything but Normal is shown in red.
            /// </summary>
            static bool ExecuteMouse(IConsoleManager console, Command command, InputManager inputManager)
            {
                var formatter   = console.Formatter;
                var sb          = new System.Text.StringBuilder();

                sb.Append("Mouse Visibility: ");
                sb.Append(formatter.White($"{inputManager.m_MouseVisibilityRegistry.Count}"));
                sb.AppendLine();


                if (command.NumParameters != 1)
                {
                    console.Error("Invalid parameters");
                    return ShowUsage(console, isError: true);
                }

                foreach (var registration in inputManager.m_MouseVisibilityRegistry)
                {
                    sb.Append("- ");
                    sb.Append(registration.m_State != IInputManager.MouseStates.Normal ? formatter.Red(registration.m_OwnerName) : formatter.Green(registration.m_OwnerName));
                    sb.AppendLine();
                }

                console.Print(sb.ToString());
                return true;
            }

        }
    }
}
