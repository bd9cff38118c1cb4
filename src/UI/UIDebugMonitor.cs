/*
 * Builds the text of a debug monitor panel that shows the UI's selected object and the objects
 * under the mouse pointer. GetLabel reuses one StringBuilder and one raycast list, and clears each
 * before filling it, so the text is rebuilt from scratch on every call. Grey and bold formatting
 * comes from the monitor Config passed in.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Scaffold.UI
{
    internal class UIDebugMonitor : DebugMonitors.BaseDebugMonitor
    {
        public override string Id => "ui";
        public override string Title => "UI";

        protected override string GetLabel(Scaffold.DebugMonitors.Config config)
        {
            m_Output.Clear();

            GetSelected(config, m_Output);
            GetOver(config, m_Output);

            return m_Output.ToString();
        }

        private void GetSelected(Scaffold.DebugMonitors.Config config, StringBuilder output)
        {
            var go = SelectionHelper.GetSelected();
            // A null selection shows as "[None]" and is greyed, as is an inactive selection; only
            // an active selection is bold.
            string selected = go!=null ? go.name : "[None]";
            // Grey if selected but inactive
            if(go==null || !go.activeInHierarchy)
            {
                selected = config.Grey(selected);
            }
            else
            {
                selected = config.Bold(selected);
            }
            output.AppendLine($"Selected: {selected}");
        }

        private void GetOver(Scaffold.DebugMonitors.Config config, StringBuilder output)
        {
            // Raycasts run only when the event system reports the pointer over UI. With no current
            // event system the comparison with true fails and the None branch is taken.
            if(EventSystem.current.Ref()?.IsPointerOverGameObject() == true)
            {
                GetEventSystemRaycastResults();
                output.Append($"Over {m_RaycastResults.Count}: ");
                output.Append(string.Join(", ", m_RaycastResults.Select(r => r.gameObject.name)));
            }
            else
            {
                output.Append("Over: " + config.Grey("[None]"));
            }
            output.AppendLine();
        }

        private void GetEventSystemRaycastResults()
        {
            m_RaycastResults.Clear();

            // Without an Input System mouse the result list stays empty, so the Over line shows a
            // count of 0.
            if(UnityEngine.InputSystem.Mouse.current==null)
            {
                return;
            }

            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = UnityEngine.InputSystem.Mouse.current.position.ReadValue();
            EventSystem.current.RaycastAll(eventData, m_RaycastResults);
        }

        private readonly StringBuilder m_Output = new StringBuilder();
        private readonly List<RaycastResult> m_RaycastResults = new List<RaycastResult>();
    }
}
