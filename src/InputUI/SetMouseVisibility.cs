/*
 * While active, registers this component's visibility flag and layer with the input manager and
 * unregisters them on deactivation. The base hooks run first, and a null Ref skips the call.
 */
using Scaffold.Input;
using UnityEngine;

namespace Scaffold.InputUI
{
	public class SetMouseVisibility : LifecycleBehaviour
	{
		[SerializeField] bool m_IsVisible;
		[SerializeField] InputActionLayer m_Layer;
		
		ServiceRef<IInputManager> m_InputManager;
		
		protected override void OnActivated()
		{
			base.OnActivated();
			m_InputManager.Ref?.RegisterMouseVisibility(this, m_IsVisible, m_Layer);
		}
		
		protected override void OnDeactivated()
		{
			base.OnDeactivated();
			m_InputManager.Ref?.UnregisterMouseVisibility(this);
		}
	}
}
