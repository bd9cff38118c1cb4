/*
 * Sets GUI.contentColor for the life of a using block and restores the value captured at
 * construction on close.
 */
using UnityEngine;

namespace Scaffold.Imgui
{
	public class GUIContentColourScope : GUI.Scope
	{
		private readonly Color m_OldColour;

		public GUIContentColourScope(Color colour)
		{
			m_OldColour = GUI.contentColor;
			GUI.contentColor = colour;
		}

		protected override void CloseScope() => GUI.contentColor = m_OldColour;
	}
}
