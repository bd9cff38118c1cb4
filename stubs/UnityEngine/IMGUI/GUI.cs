// Stand-in for the Unity engine, not the engine: IMGUI's GUI state, layout groups and styles, and
// the Gizmos colour (nothing is drawn).
using System;

namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static Color backgroundColor { get; set; } = Color.white;

        public static Color contentColor { get; set; } = Color.white;

        public static bool enabled { get; set; } = true;

        /// <summary>
        /// Closes on the first Dispose only.
        /// </summary>
        public abstract class Scope : IDisposable
        {
            private bool m_Disposed;

            protected abstract void CloseScope();

            public void Dispose()
            {
                if (!m_Disposed)
                {
                    m_Disposed = true;
                    CloseScope();
                }
            }
        }
    }

    public class GUIStyle
    {
    }

    public sealed class GUILayoutOption
    {
    }

    /// <summary>
    /// Layout groups nest; an End with no group open logs an error, as the engine does.
    /// </summary>
    public static class GUILayout
    {
        private static int ms_Depth;

        public static void BeginHorizontal(params GUILayoutOption[] options) => ms_Depth++;

        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) => ms_Depth++;

        public static void EndHorizontal() => End();

        public static void BeginVertical(params GUILayoutOption[] options) => ms_Depth++;

        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) => ms_Depth++;

        public static void EndVertical() => End();

        /// <summary>
        /// Gives back the scroll position (no input scrolls it here).
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            ms_Depth++;
            return scrollPosition;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => BeginScrollView(scrollPosition);

        public static void EndScrollView() => End();

        private static void End()
        {
            if (ms_Depth == 0)
            {
                Debug.LogError("EndLayoutGroup: BeginLayoutGroup must be called first.");
                return;
            }
            ms_Depth--;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
    }
}
