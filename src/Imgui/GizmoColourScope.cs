/*
 * Sets Gizmos.color inside a using block and restores the value captured at construction on close.
 */
using UnityEngine;

namespace Scaffold.Imgui
{
	public class GizmoColourScope : GUI.Scope
	{
		private readonly Color m_OldColour;

		public GizmoColourScope(Color colour)
		{
			m_OldColour = Gizmos.color;
			Gizmos.color = colour;
		}

		protected override void CloseScope() => Gizmos.color = m_OldColour;
	}
}
