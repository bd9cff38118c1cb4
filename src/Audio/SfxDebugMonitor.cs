/*
 * Builds the "sfx" debug monitor text: a voice count, then one line per voice that still has
 * details. Each line lists the voice ID, effect name, seconds since it started and clip name, plus
 * pitch and volume when either differs from 1. The sfx manager service is looked up on every call,
 * and a missing manager gives one error line.
 */
using Scaffold.Console;
using Scaffold.DebugMonitors;
using System.Text;
using UnityEngine;

namespace Scaffold.Audio
{
    [AddComponentMenu("Scaffold/Debug Monitors/Sfx Debug Monitor")]
    internal sealed class SfxDebugMonitor : BaseDebugMonitor
    {
        private readonly StringBuilder m_Output = new StringBuilder();

        public override string Id => "sfx";

        public override string Title => "Sfx";

        protected override string GetLabel(Config config)
        {
            m_Output.Clear();

            var sfxMgr = Services.Get<ISfxManager>();
            if (sfxMgr != null)
            {
                m_Output.AppendLine($"{config.Bold(sfxMgr.NumVoices.ToString())} voice(s)");

                foreach (var voiceId in sfxMgr.AllVoiceIds)
                {
                    // A voice whose source is gone has no details and is skipped.
                    if (!sfxMgr.TryGetVoiceDetails(voiceId, out var sfx, out var info)) continue;

                    m_Output.Append($"{voiceId}: ");
                    m_Output.Append(config.Bold(sfx?.name ?? ""));
                    // Elapsed time; for example, a voice started at 10.0 and shown at 12.5 prints
                    // "[2.50]".
                    m_Output.Append($" [{(Time.time - info.StartedAt):F2}]");
                    m_Output.Append(config.Small(" " + info.Clip.name));

                    // Approximately keeps float rounding from listing values that are effectively
                    // 1. A voice with raised pitch and half volume shows something like
                    // "(P=1.20|V=0.50)".
                    if (!Mathf.Approximately(info.Source.pitch, 1) || !Mathf.Approximately(info.Source.volume, 1))
                    {
                        m_Output.Append($" (P={info.Source.pitch:F2}|V={info.Source.volume:F2})");
                    }

                    m_Output.AppendLine();
                }
            }
            else
            {
                m_Output.AppendLine(config.Error("No Sfx Manager"));
            }

            return m_Output.ToString();
        }
    }
}
