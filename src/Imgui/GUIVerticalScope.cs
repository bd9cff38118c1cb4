/*
 * Wraps a GUILayout vertical group so disposing the scope always emits the matching EndVertical.
 */
using UnityEngine;

namespace Scaffold.Imgui
{
	public class GUIVerticalScope : GUI.Scope
	{
		public GUIVerticalScope() => GUILayout.BeginVertical();

		public GUIVerticalScope(GUIStyle style) => GUILayout.BeginVertical(style);

		protected override void CloseScope() => GUILayout.EndVertical();
	}
}
