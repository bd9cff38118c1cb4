/*
 * Lists the scene manager's context scene, then each global scene, then each loaded scene. Each
 * appears on its own line with a coloured prefix and a bold name. When no scene manager is
 * registered, it returns an error label.
 */
using System.Text;
using Scaffold.Scenes;
using UnityEngine;

namespace Scaffold.DebugMonitors
{
    [AddComponentMenu("Scaffold/Debug Monitors/Scenes Debug Monitor")]
    internal sealed class ScenesDebugMonitor : BaseDebugMonitor
    {
        public override string Id => "scenes";
        public override string Title => "Scenes";

        protected override string GetLabel(Config config)
        {
            // The builder is shared across calls, so it is emptied before anything is appended.
            m_Output.Clear();
            var sceneManager = Services.Get<ISceneManager>(false);
            if (sceneManager == null)
            {
                return config.Error("No SceneManager");
            }

            var context = sceneManager.Context;
            m_Output.Append(config.Green("Context: "));
            m_Output.Append(config.Bold(context.GetName()));
            m_Output.AppendLine();

            // Global scenes are listed before loaded ones, and an empty collection simply adds no
            // lines.
            foreach (var scene in sceneManager.GlobalScenes)
            {
                m_Output.Append(config.Grey("Global: "));
                m_Output.Append(config.Bold(scene.GetName()));
                m_Output.AppendLine();
            }

            foreach (var scene in sceneManager.LoadedScenes)
            {
                m_Output.Append(config.Grey("Loaded: "));
                m_Output.Append(config.Bold(scene.GetName()));
                m_Output.AppendLine();
            }

            return m_Output.ToString();
        }

        private readonly StringBuilder m_Output = new StringBuilder();
    }
}
