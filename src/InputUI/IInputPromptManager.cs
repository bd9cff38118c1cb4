/*
 * Declares a registry of input prompts keyed by InputAction, where each Add and Remove names an
 * owner object. RemoveAll drops every entry for one owner, and Changed is the event for updates.
 */
using System.Collections.Generic;

using UnityEngine.InputSystem;

using Scaffold.Input;

namespace Scaffold.InputUI {
	public interface IInputPromptManager {
		IEnumerable<InputAction> AllPrompts { get; }

		bool IsRegistered(InputAction action);
        bool IsVisible(InputAction action);

		void Add(IEnumerable<InputAction> actions, object owner);
		void Add(IEnumerable<InputActionRef> actions, object owner);
		void Add(InputAction action, object owner);

		void Remove(IEnumerable<InputActionRef> actions, object owner);
		void Remove(IEnumerable<InputAction> actions, object owner);
		void Remove(InputAction action, object owner);
		
		void RemoveAll(object owner);
        
        event System.Action Changed;
	}
}
