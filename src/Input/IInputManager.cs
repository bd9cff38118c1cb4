/*
 * Declares the input service built on Unity's Input System. It tracks the active control scheme,
 * the current action layer, which action maps are active or blocked, the rebinding of actions, and
 * mouse visibility and cursor. Layers, map blocks, mouse visibility and cursors are each
 * registered against an owner object, so every owner can later release its own entries. Changes
 * surface through events such as SchemeChanged, LayerChanged and ActiveActionMapsChanged.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.InputSystem;

namespace Scaffold.Input {
	public enum Schemes : int {
		None = 0,
		KeyboardAndMouse = 1,
		Gamepad = 2,
		Joystick = 3,
		Touch = 4,

		Mouse = 5,
		Keyboard = 6,
	};

	public interface IInputManager {
		/// <summary>
		/// Bit flags, so states combine: HiddenAndLocked is Hidden | Locked, value 3, and Normal,
		/// 0, means no flag is set.
		/// </summary>
		[Flags]
		public enum MouseStates : int {
			Normal = 0,
			Hidden = 1 << 0,
			Locked = 1 << 1,
			Confined = 1 << 2,

			HiddenAndLocked = (Hidden | Locked),
			HiddenAndConfined = (Hidden | Confined),
		}


		bool IsActive { get; }
		bool IsEnabled { get; }
		string Configuration { get; set; }
		float LastInputTime { get; }

		void SetEnabled(bool isEnabled);


		IEnumerable<Schemes> SupportedSchemes { get; }
		Schemes Scheme { get; }
		bool AllowSchemeSwitching { get; set; }
		bool AutoSwitchSchemes { get; set; }

		bool SetScheme(Schemes scheme, bool force = false);

		event Action<Schemes> SchemeChanged;
		event Action ActiveActionMapsChanged;


		InputActionLayer Layer { get; }

		void RegisterLayer(UnityEngine.Object owner, InputActionLayer layer);
		void UnregisterLayer(UnityEngine.Object owner, InputActionLayer layer);

		event Action<InputActionLayer> LayerChanged;


		IEnumerable<InputActionMap> GlobalActionMaps { get; }
		IEnumerable<InputActionMap> NonGlobalActionMaps { get; }
		IEnumerable<InputActionMap> AllActionMaps { get; }
		IEnumerable<InputActionMap> ActiveActionMaps { get; }
		IEnumerable<InputActionMap> BlockedActionMaps { get; }

		void RegisterActionMapBlock(UnityEngine.Object owner, InputActionMap actionMap);
		void UnregisterActionMapBlock(UnityEngine.Object owner, InputActionMap actionMap);
		void UnregisterAllActionMapBlocks(UnityEngine.Object owner);

		IEnumerable<UnityEngine.Object> GetActionMapBlockOwners(InputActionMap actionMap);
		IEnumerable<InputActionMap> GetActionMapBlocks(UnityEngine.Object owner);


		bool IsRebinding { get; }

		BindingInfo GetBindingInfo(InputActionRef inputAction, string partId = null);
		int GetBindingPartIndex(InputActionRef inputAction, string partName);

		/// <summary>
		/// bindingPartIndex defaults to -1. GetBindingPartIndex maps a part name to an index that
		/// can be passed here.
		/// </summary>
		bool PerformRebind(InputActionRef inputAction, int bindingPartIndex = -1);
		bool CancelRebind();

		event Action<InputActionRef> RebindStarted;
		event Action<InputActionRef> RebindComplete;
		event Action<InputActionRef> RebindCancelled;


		bool IsMouseVisible { get; }

		/// <summary>
		/// Visibility can be given as MouseStates flags or as a plain bool, each tied to a layer.
		/// UnregisterMouseVisibility takes only the owner.
		/// </summary>
		void RegisterMouseVisibility(UnityEngine.Object owner, MouseStates state, InputActionLayer layer);
		void RegisterMouseVisibility(UnityEngine.Object owner, bool visibility, InputActionLayer layer);
		void UnregisterMouseVisibility(UnityEngine.Object owner);

		void RegisterMouseCursor(UnityEngine.Object owner, int priority, Texture2D sprite, Vector2 hotSpot);
		void UnregisterMouseCursor(UnityEngine.Object owner);
	}
}
