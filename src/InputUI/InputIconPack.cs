/*
 * Asset that bundles the keyboard, mouse and per-controller icon sets and picks the gamepad set
 * for a controller type. Its properties expose each serialized reference read-only.
 */
using UnityEngine;

namespace Scaffold.InputUI
{
	[CreateAssetMenu(menuName = "Scaffold/Input UI/Input Icons Pack")]
	public class InputIconPack : ScriptableObject
	{
		[SerializeField] KeyboardIcons m_Keyboard;
		[SerializeField] MouseIcons m_Mouse;
		[SerializeField] GamepadIcons m_Gamepad;
		[SerializeField] GamepadIcons m_Xbox;
		[SerializeField] GamepadIcons m_DualShock;
		[SerializeField] GamepadIcons m_DualSense;
		[SerializeField] GamepadIcons m_Switch;
		[SerializeField] GamepadIcons m_Ios;

		/// <summary>
		/// Xbox, PS4, PS5 and Switch map to their own sets, and any other value returns the generic
		/// m_Gamepad. m_Ios is reachable only through the Ios property.
		/// </summary>
		public GamepadIcons GetGamepadIcons(GamepadTypes gamepadType) => gamepadType switch
		{
			GamepadTypes.Xbox => m_Xbox,
			GamepadTypes.PS4 => m_DualShock,
			GamepadTypes.PS5 => m_DualSense,
			GamepadTypes.Switch => m_Switch,
			
			_ => m_Gamepad
		};
		
		#region Serialised
		// -------------------------------------------------------------------
		// Serialised
		// -------------------------------------------------------------------
		
		public KeyboardIcons Keyboard => m_Keyboard;
		public MouseIcons Mouse => m_Mouse;
		public GamepadIcons Gamepad => m_Gamepad;
		public GamepadIcons Xbox => m_Xbox;
		public GamepadIcons DualShock => m_DualShock;
		public GamepadIcons DualSense => m_DualSense;
		public GamepadIcons Switch => m_Switch;
		public GamepadIcons Ios => m_Ios;
		#endregion
	}
}
