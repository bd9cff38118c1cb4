/*
 * Wraps a GUILayout horizontal group so disposing the scope always emits the matching
 * EndHorizontal.
 */
using UnityEngine;

namespace Scaffold.Imgui
{
	public class GUIHorizontalScope : GUI.Scope
	{
		public GUIHorizontalScope() => GUILayout.BeginHorizontal();

		public GUIHorizontalScope(GUIStyle style) => GUILayout.BeginHorizontal(style);

		protected override void CloseScope() => GUILayout.EndHorizontal();
	}
}
