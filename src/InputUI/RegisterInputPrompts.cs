/*
 * Registers the configured actions with the input prompt manager on activation, with this
 * component as owner, and removes them all on deactivation; a null service skips either step.
 */
using Scaffold.Input;
using UnityEngine;

namespace Scaffold.InputUI
{
	public class RegisterInputPrompts : LifecycleBehaviour
	{
		[SerializeField] InputActionRef[] m_Actions = { };
		
		protected override void OnActivated()
		{
			Services.Get<IInputPromptManager>()?.Add(m_Actions, this);
		}
		
		protected override void OnDeactivated()
		{
			Services.Get<IInputPromptManager>()?.RemoveAll(this);
		}
	}
}
