/*
 * Builds the text for the "music" debug monitor each time a label is requested, looking up the
 * music manager service fresh on every call. The first line shows the current track, followed by
 * either the queued next track or a stopping marker. Then each voice ID gets one line: either the
 * reason the voice cannot be shown, or its clip name, playback position, clip length and loop
 * flag. A missing manager or a stopped one produces a single error line.
 */
using Scaffold.Console;
using Scaffold.DebugMonitors;
using System.Text;
using UnityEngine;

namespace Scaffold.Audio
{
    [AddComponentMenu("Scaffold/Debug Monitors/Music Debug Monitor")]
    internal sealed class MusicDebugMonitor : BaseDebugMonitor
    {
        /// <summary>
        /// Reused across calls and cleared at the start of each one, so no new builder is made per
        /// frame.
        /// </summary>
        private readonly StringBuilder m_Output = new StringBuilder();

        public override string Id => "music";

        public override string Title => "Music";

        protected override string GetLabel(Config config)
        {
            m_Output.Clear();

            var musicMgr = Services.Get<IMusicManager>();
            if (musicMgr != null)
            {
                if (musicMgr.IsPlaying)
                {
                    var current = musicMgr.Current;
                    var next = musicMgr.Next;

                    m_Output.Append(config.Bold(current.GetName() ?? ""));

                    // Because of the else, a queued next track hides the stopping marker.
                    if (next != null)
                    {
                        m_Output.Append(config.Grey(" => " + next.GetName()));
                    }
                    else if (musicMgr.IsStopping)
                    {
                        m_Output.Append(config.Grey(" [Stopping]"));
                    }

                    m_Output.AppendLine();

                    foreach (var voiceId in musicMgr.AllVoiceIds)
                    {
                        // Checks run from coarse to fine: an out-of-range ID, then a missing
                        // source, then a missing clip. The final branch runs only when both source
                        // and clip exist.
                        if (!musicMgr.TryGetVoiceDetails(voiceId, out var track, out var info))
                        {
                            m_Output.AppendLine($"{voiceId}: Invalid Voice");
                        }
                        else if (info.Source == null)
                        {
                            m_Output.AppendLine($"{voiceId}: NULL Voice");
                        }
                        else if (info.Clip == null)
                        {
                            m_Output.AppendLine($"{voiceId}: NULL Clip");
                        }
                        else
                        {
                            m_Output.Append(info.Clip.GetName() + " ");
                            // Prints position over length with two decimals; for example, a source
                            // 12.5 seconds into a 180 second clip shows "[12.50/180.00]".
                            m_Output.Append($"[{info.Source.time:F2}/{info.Source.clip.length:F2}]");
                            m_Output.Append((info.Source.loop) ? "(Loop) " : "");
                            m_Output.AppendLine();
                        }
                    }
                }
                else
                {
                    m_Output.AppendLine(config.Error("Not playing"));
                }
            }
            else
            {
                m_Output.AppendLine(config.Error("No Music Manager"));
            }

            return m_Output.ToString();
        }
    }
}
