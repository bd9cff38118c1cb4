/*
 * Declares a lookup from input actions to UI binding info under a chosen theme id and gamepad
 * type. A themeId of -1 is the default argument, and IconsChanged signals that the icons changed.
 */
using Scaffold.Input;

namespace Scaffold.InputUI {
	public interface IInputUIManager {
        int NumThemes { get; }
        int ThemeId { get; set; }
        
        bool SupportsGamepadType { get; }
        GamepadTypes GamepadType { get; set; }
        
		UIBindingInfo GetUIBindingInfo(InputActionRef action, int themeId = -1, string partId = null);
        UIBindingInfo GetUIBindingInfo(InputActionRef action, BindingInfo bindingInfo, int themeId = -1);

        event System.Action IconsChanged;
	}
}
