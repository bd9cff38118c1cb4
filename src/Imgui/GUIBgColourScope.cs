/*
 * Sets GUI.backgroundColor for the life of a using block and restores the value captured at
 * construction on close.
 */
using UnityEngine;

namespace Scaffold.Imgui
{
	public class GUIBgColourScope : GUI.Scope
	{
		private readonly Color m_OldColour;

		public GUIBgColourScope(Color colour)
		{
			m_OldColour = GUI.backgroundColor;
			GUI.backgroundColor = colour;
		}

		protected override void CloseScope() => GUI.backgroundColor = m_OldColour;
	}
}
