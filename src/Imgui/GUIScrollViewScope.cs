/*
 * Wraps a GUILayout scroll view so that disposing the scope emits the matching EndScrollView.
 */
using UnityEngine;

namespace Scaffold.Imgui
{
	public class GUIScrollViewScope : GUI.Scope
	{
		/// <summary>
		/// The caller's position is overwritten with the scroll offset BeginScrollView returns, so
		/// that variable must be kept between frames for scrolling to persist.
		/// </summary>
		public GUIScrollViewScope(ref Vector2 position, bool alwaysShowHorizontal = false, bool alwaysShowVertical = false)
		{
			position = GUILayout.BeginScrollView(position, alwaysShowHorizontal, alwaysShowVertical);
		}

		public GUIScrollViewScope(ref Vector2 position, params GUILayoutOption[] options)
		{
			position = GUILayout.BeginScrollView(position, options);
		}

		public GUIScrollViewScope(ref Vector2 position, bool alwaysShowHorizontal = false, bool alwaysShowVertical = false, params GUILayoutOption[] options)
		{
			position = GUILayout.BeginScrollView(position, alwaysShowHorizontal, alwaysShowVertical, options);
		}

		protected override void CloseScope() => GUILayout.EndScrollView();
	}
}
