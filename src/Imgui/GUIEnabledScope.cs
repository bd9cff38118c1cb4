/*
 * Sets GUI.enabled inside a using block and restores the value captured at construction on close.
 */
using UnityEngine;

namespace Scaffold.Imgui
{
	public class GUIEnabledScope : GUI.Scope
	{
		private readonly bool m_OldEnabled;

		public GUIEnabledScope(bool isEnabled)
		{
			m_OldEnabled = GUI.enabled;
			GUI.enabled = isEnabled;
		}

		protected override void CloseScope() => GUI.enabled = m_OldEnabled;
	}
}
