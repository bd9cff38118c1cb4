/*
 * Gamepad icon asset that looks up a sprite for a binding path in a fixed table of serialized icon
 * sets, and has a second lookup for a direction overlay sprite. Stick directions, axes and clicks
 * fall back to the stick's whole-stick icon when their own normal sprite is empty.
 * GetBindingOverlayIcon tests that same empty-normal condition for the direction and axis entries,
 * so both lookups key off one null check. D-pad directions and axes have no whole-pad fallback in
 * GetBindingIcon, but they get overlays in the same way.
 */
using System;

using UnityEngine;

namespace Scaffold.InputUI
{
	[CreateAssetMenu(menuName = "Scaffold/Input UI/Gamepad Icons")]
	public class GamepadIcons : BaseInputIcons
	{
		[SerializeField] Stick m_LeftStick;
		[SerializeField] Stick m_RightStick;
		[SerializeField] Dpad m_DPad;
		[SerializeField] Buttons m_Buttons;
		[SerializeField] Shoulder m_LShoulder;
		[SerializeField] Shoulder m_RShoulder;
		[SerializeField] Menu m_Menu;
		[SerializeField] Overlays m_Overlays;

		/// <summary>
		/// Matching is exact and case-sensitive on the whole string. Example: "leftStick/up" with
		/// isPressed true and an empty m_LeftStick.m_Up.m_Normal resolves to m_LeftStick.m_All,
		/// giving its pressed sprite if set and otherwise its normal one. Unlisted IDs log a
		/// warning and yield null.
		/// </summary>
		public override Sprite? GetBindingIcon(string bindingID, bool isPressed) => bindingID switch
		{
			"leftStick" => GetIcon(m_LeftStick.m_All, isPressed),
			"leftStick/up" => GetIcon(m_LeftStick.m_Up, m_LeftStick.m_All, isPressed),
			"leftStick/right" => GetIcon(m_LeftStick.m_Right, m_LeftStick.m_All, isPressed),
			"leftStick/down" => GetIcon(m_LeftStick.m_Down, m_LeftStick.m_All, isPressed),
			"leftStick/left" => GetIcon(m_LeftStick.m_Left, m_LeftStick.m_All, isPressed),
			"leftStick/x" => GetIcon(m_LeftStick.m_Horizontal, m_LeftStick.m_All, isPressed),
			"leftStick/y" => GetIcon(m_LeftStick.m_Vertical, m_LeftStick.m_All, isPressed),
			"leftStickPress" => GetIcon(m_LeftStick.m_Click, m_LeftStick.m_All, isPressed),

			"rightStick" => GetIcon(m_RightStick.m_All, isPressed),
			"rightStick/up" => GetIcon(m_RightStick.m_Up, m_RightStick.m_All, isPressed),
			"rightStick/right" => GetIcon(m_RightStick.m_Right, m_RightStick.m_All, isPressed),
			"rightStick/down" => GetIcon(m_RightStick.m_Down, m_RightStick.m_All, isPressed),
			"rightStick/left" => GetIcon(m_RightStick.m_Left, m_RightStick.m_All, isPressed),
			"rightStick/x" => GetIcon(m_RightStick.m_Horizontal, m_RightStick.m_All, isPressed),
			"rightStick/y" => GetIcon(m_RightStick.m_Vertical, m_RightStick.m_All, isPressed),
			"rightStickPress" => GetIcon(m_RightStick.m_Click, m_RightStick.m_All, isPressed),

			"dpad" => GetIcon(m_DPad.m_All, isPressed),
			"dpad/up" => GetIcon(m_DPad.m_Up, isPressed),
			"dpad/right" => GetIcon(m_DPad.m_Right, isPressed),
			"dpad/down" => GetIcon(m_DPad.m_Down, isPressed),
			"dpad/left" => GetIcon(m_DPad.m_Left, isPressed),
			"dpad/x" => GetIcon(m_DPad.m_Horizontal, isPressed),
			"dpad/y" => GetIcon(m_DPad.m_Vertical, isPressed),

			"buttonNorth" => GetIcon(m_Buttons.m_North, isPressed),
			"buttonEast" => GetIcon(m_Buttons.m_East, isPressed),
			"buttonSouth" => GetIcon(m_Buttons.m_South, isPressed),
			"buttonWest" => GetIcon(m_Buttons.m_West, isPressed),

			"leftShoulder" => GetIcon(m_LShoulder.m_Button, isPressed),
			"leftTrigger" => GetIcon(m_LShoulder.m_Trigger, isPressed),
			"rightShoulder" => GetIcon(m_RShoulder.m_Button, isPressed),
			"rightTrigger" => GetIcon(m_RShoulder.m_Trigger, isPressed),

			"select" => GetIcon(m_Menu.m_Menu1, isPressed),
			"start" => GetIcon(m_Menu.m_Menu2, isPressed),
			
			_ => UnknownInput(bindingID)
		};

		/// <summary>
		/// Returns an overlay only when the matching direction or axis icon has no normal sprite.
		/// In every other case, including stick clicks, whole-stick IDs and buttons, it returns
		/// null without logging. Example: "dpad/x" with an empty m_DPad.m_Horizontal.m_Normal
		/// returns m_Overlays.m_Horizontal.
		/// </summary>
		public override Sprite? GetBindingOverlayIcon(string bindingID) => bindingID switch
		{
			"leftStick/up" when m_LeftStick.m_Up.m_Normal == null => m_Overlays.m_Up,
			"leftStick/right" when m_LeftStick.m_Right.m_Normal == null => m_Overlays.m_Right,
			"leftStick/down" when m_LeftStick.m_Down.m_Normal == null => m_Overlays.m_Down,
			"leftStick/left" when m_LeftStick.m_Left.m_Normal == null => m_Overlays.m_Left,
			"leftStick/x" when m_LeftStick.m_Horizontal.m_Normal == null => m_Overlays.m_Horizontal,
			"leftStick/y" when m_LeftStick.m_Vertical.m_Normal == null => m_Overlays.m_Vertical,

			"rightStick/up" when m_RightStick.m_Up.m_Normal == null => m_Overlays.m_Up,
			"rightStick/right" when m_RightStick.m_Right.m_Normal == null => m_Overlays.m_Right,
			"rightStick/down" when m_RightStick.m_Down.m_Normal == null => m_Overlays.m_Down,
			"rightStick/left" when m_RightStick.m_Left.m_Normal == null => m_Overlays.m_Left,
			"rightStick/x" when m_RightStick.m_Horizontal.m_Normal == null => m_Overlays.m_Horizontal,
			"rightStick/y" when m_RightStick.m_Vertical.m_Normal == null => m_Overlays.m_Vertical,

			"dpad/up" when m_DPad.m_Up.m_Normal == null => m_Overlays.m_Up,
			"dpad/right" when m_DPad.m_Right.m_Normal == null => m_Overlays.m_Right,
			"dpad/down" when m_DPad.m_Down.m_Normal == null => m_Overlays.m_Down,
			"dpad/left" when m_DPad.m_Left.m_Normal == null => m_Overlays.m_Left,
			"dpad/x" when m_DPad.m_Horizontal.m_Normal == null => m_Overlays.m_Horizontal,
			"dpad/y" when m_DPad.m_Vertical.m_Normal == null => m_Overlays.m_Vertical,

			_ => null
		};

		/// <summary>
		/// Fallback arm of GetBindingIcon: logs the unmatched ID through Log.Warning and returns
		/// null, so the caller gets no sprite.
		/// </summary>
		Sprite? UnknownInput(string bindingID)
		{
			Log.Warning($"Unknown input: {bindingID}");
			return null;
		}
		
		#region Serialised
		// -------------------------------------------------------------------
		// Serialised
		// -------------------------------------------------------------------
		
		[Serializable]
		struct Stick
		{
			/// <summary>
			/// Whole-stick icon, used directly for the bare stick ID and as the fallback for every
			/// other entry of that stick.
			/// </summary>
			public Icon m_All;
			public Icon m_Click;
			public Icon m_Up;
			public Icon m_Down;
			public Icon m_Left;
			public Icon m_Right;
			public Icon m_Horizontal;
			public Icon m_Vertical;
		}
		
		[Serializable]
		struct Buttons
		{
			public Icon m_North;
			public Icon m_East;
			public Icon m_South;
			public Icon m_West;
		}

		[Serializable]
		struct Dpad
		{
			/// <summary>
			/// Returned only for the bare "dpad" ID; unlike Stick.m_All it is never used as a
			/// fallback.
			/// </summary>
			public Icon m_All;
			public Icon m_Up;
			public Icon m_Down;
			public Icon m_Left;
			public Icon m_Right;
			public Icon m_Horizontal;
			public Icon m_Vertical;
		}

		[Serializable]
		struct Menu
		{
			/// <summary>
			/// m_Menu1 serves the "select" binding and m_Menu2 serves the "start" binding.
			/// </summary>
			public Icon m_Menu1;
			public Icon m_Menu2;
		}

		[Serializable]
		struct Overlays
		{
			/// <summary>
			/// These are plain sprites rather than Icon pairs, so overlays have no pressed variant.
			/// </summary>
			public Sprite m_Up;
			public Sprite m_Right;
			public Sprite m_Down;
			public Sprite m_Left;
			public Sprite m_Horizontal;
			public Sprite m_Vertical;
			public Sprite m_Clockwise;
			public Sprite m_AntiClockwise;
		}
		
		[Serializable]
		struct Shoulder
		{
			/// <summary>
			/// m_Button serves the shoulder IDs and m_Trigger serves the trigger IDs.
			/// </summary>
			public Icon m_Button;
			public Icon m_Trigger;
		}
		#endregion
	}
}
