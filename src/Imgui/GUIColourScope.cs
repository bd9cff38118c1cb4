/*
 * Sets GUI.color inside a using block and restores the value captured at construction on close.
 */
using UnityEngine;

namespace Scaffold.Imgui
{
	public class GUIColourScope : GUI.Scope
	{
		private readonly Color m_OldColour;

		public GUIColourScope(Color colour)
		{
			m_OldColour = GUI.color;
			GUI.color = colour;
		}

		protected override void CloseScope() => GUI.color = m_OldColour;
	}
}
