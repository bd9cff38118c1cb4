/*
 * Holds display data for one input action binding: the action plus an ordered list of parts. Each
 * part carries a label, three icons, a hold flag and a back-reference to its owner. Parts are
 * appended only from within the assembly, and a binding counts as composite once it has more than
 * one part.
 */
using System.Collections.Generic;
using System.Linq;

using Scaffold.Input;

using UnityEngine;

namespace Scaffold.InputUI
{
	/// <summary>A simple class for returning a set of information about an InputAction binding</summary>
	public class UIBindingInfo
	{
		readonly InputActionRef m_Action;
		readonly List<Part> m_Parts = new(1);

		// -------------------------------------------------------------------
		// Public API
		// -------------------------------------------------------------------
		
		public UIBindingInfo(InputActionRef action)
		{
			m_Action = action;
		}

		public InputActionRef Action => m_Action;
		public bool IsComposite => m_Parts.Count > 1;
		public int NumParts => m_Parts.Count;
		public IEnumerable<Part> Parts => m_Parts;
		
		/// <summary>
		/// Out-of-range or negative indexes return a default Part with null references and IsHold
		/// false, rather than throwing.
		/// </summary>
		public Part GetPart(int index) => m_Parts.ElementAtOrDefault(index);

		// -------------------------------------------------------------------
		// Internal
		// -------------------------------------------------------------------
		
		internal void AddPart(string label, Sprite icon, Sprite performingIcon, Sprite overlayIcon, bool isHold)
		{
			// Parts keep insertion order, so a GetPart index follows the order of AddPart calls.
			m_Parts.Add(new Part(this, label, icon, performingIcon, overlayIcon, isHold));
		}

		// -------------------------------------------------------------------
		// Types
		// -------------------------------------------------------------------
		
		public struct Part
		{
			public Part(UIBindingInfo parent, string label,
				Sprite icon, Sprite performingIcon, Sprite overlayIcon, bool isHold)
			{
				Parent = parent;
				Label = label;
				Icon = icon;
				PerformingIcon = performingIcon;
				OverlayIcon = overlayIcon;
				IsHold = isHold;
			}

			public UIBindingInfo Parent { get; }
			public string Label { get; }
			public Sprite Icon { get; }
			public Sprite PerformingIcon { get; }
			public Sprite OverlayIcon { get; }
			public bool IsHold { get; }
		}
	}
}
