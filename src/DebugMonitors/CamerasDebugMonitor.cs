/*
 * Builds a plain text report of every camera in the scene, for display by the debug monitor
 * manager. The first line gives the camera count. Each camera then gets one line with its depth,
 * its name (green when it is Camera.main), its field of view, its position, and its scene name and
 * scene path in small text. One builder is cleared and reused on each call.
 */
using System.Text;
using UnityEngine;

namespace Scaffold.DebugMonitors
{
    [AddComponentMenu("Scaffold/Debug Monitors/Cameras Debug Monitor")]
    internal sealed class CamerasDebugMonitor : BaseDebugMonitor
    {
        /// <summary>
        /// Reused across calls and cleared at the start of each GetLabel, so each call builds a
        /// fresh report without allocating a new builder.
        /// </summary>
        readonly StringBuilder m_Output = new();

        /// <inheritdoc/>
        public override string Id => "cameras";

        /// <inheritdoc/>
        public override string Title => "Cameras";

        /// <inheritdoc/>
        protected override string GetLabel(Config config)
        {
            m_Output.Clear();
            m_Output.AppendLine($"{Camera.allCamerasCount} cameras");

            foreach (var camera in Camera.allCameras)
            {
                var go = camera.gameObject;
                var transform = camera.transform;
                // Only the camera that Camera.main returns is highlighted, so at most one camera
                // line is green.
                var isMainCamera = camera == Camera.main;
                m_Output.Append($"{camera.depth}: ");
                m_Output.Append(isMainCamera ? config.Green(camera.name) : camera.name);
                // F2 gives two decimals, so a 60-degree camera shows as "Fov=60.00".
                m_Output.Append($" | Fov={camera.fieldOfView:F2}");
                m_Output.Append($" | {transform.position:F2}");
                m_Output.Append(" | " + config.Small(go.scene.name));
                m_Output.Append(" | " + config.Small(go.GetScenePath(false)));
                m_Output.AppendLine();
            }

            return m_Output.ToString();
        }
    }
}
